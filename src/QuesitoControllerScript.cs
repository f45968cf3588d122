/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

public class QuesitoControllerScript : MonoBehaviour
{
    
}
