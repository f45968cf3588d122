/*
 * Declares an empty GaldaLio.BitConverter class with no members or behavior.
 */
using System;

namespace GaldaLio
{
    public class BitConverter
    {

    }
  
}
