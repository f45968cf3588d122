/*
 * Keeps the app's local records in one SQLite file under persistentDataPath: the chosen version,
 * the signed-in user, Metronomo purchase rows, downloaded notebooks and stars per sheet. Each new
 * DBManager opens its own connection and runs CreateTable for all five tables before anything
 * else. The version and the user are saved by clearing their table and inserting a row. Purchases
 * by isbn, notebooks by code and scores by notebook and sheet are saved by deleting the matching
 * rows and then inserting, so each of these methods leaves one row for its key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SQLite4Unity3d;
using UnityEngine;

/// <summary>
/// Base de datos local: un fichero SQLite en persistentDataPath.
/// </summary>
public class DBManager
{
    private SQLiteConnection connection;

    public DBManager()
    {
        connection = new SQLiteConnection(Path.Combine(Application.persistentDataPath, "itbook.db"));
        connection.CreateTable<ActiveUser>();
        connection.CreateTable<CurrentUser>();
        connection.CreateTable<CuadernoDescargado>();
        connection.CreateTable<Metronomo>();
        connection.CreateTable<Puntuacion>();
    }

    // La versión elegida se guarda como nombre del ActiveUser
    public string getLanguaje()
    {
        ActiveUser user = connection.Table<ActiveUser>().FirstOrDefault();
        // Returns "undefined" when no version has been saved yet.
        return user == null ? "undefined" : user.name;
    }

    public void saveLanguaje(string languaje)
    {
        connection.DeleteAll<ActiveUser>();
        connection.Insert(new ActiveUser { name = languaje });
    }

    public CurrentUser getCurrentUser()
    {
        return connection.Table<CurrentUser>().FirstOrDefault();
    }

    public void saveUser(CurrentUser user)
    {
        quitUser();
        connection.Insert(user);
    }

    public void quitUser()
    {
        connection.DeleteAll<CurrentUser>();
    }

    public List<Metronomo> getProducts()
    {
        return connection.Table<Metronomo>().ToList();
    }

    public void saveLibroComprado(string isbn, string expiration, string idOrderDetail)
    {
        deleteProduct(isbn);
        connection.Insert(new Metronomo { isbn = isbn, expiration = expiration, idDetail = idOrderDetail });
    }

    public void deleteProduct(string isbn)
    {
        connection.Execute("delete from Metronomo where isbn = ?", isbn);
    }

    public void deleteAllProducts()
    {
        connection.DeleteAll<Metronomo>();
    }

    // Comprado y sin caducar: la tienda da la fecha como yyyy-MM-dd
    public bool isPurchased(string isbn)
    {
        foreach (Metronomo product in connection.Table<Metronomo>().Where(p => p.isbn == isbn))
        {
            DateTime expiration;
            // A row counts only if its date parses in exactly that form and is today or later; a
            // row expiring today still counts, and a row whose date does not parse is passed over.
            if (DateTime.TryParseExact(product.expiration, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiration) && expiration >= DateTime.Today)
            {
                return true;
            }
        }
        return false;
    }

    public bool isDownloadedCuaderno(string code)
    {
        return connection.Table<CuadernoDescargado>().Where(c => c.cuaderno == code).Count() > 0;
    }

    public void saveCuaderno(string code, string languaje, int edad, int version)
    {
        connection.Execute("delete from CuadernoDescargado where cuaderno = ?", code);
        connection.Insert(new CuadernoDescargado { cuaderno = code, languaje = languaje, edad = edad, version = version });
    }

    // Si la versión local es menor que la online se borra el registro y hay que actualizar
    public bool shouldUpdateCuaderno(string code, int onlineVersion)
    {
        CuadernoDescargado cuaderno = connection.Table<CuadernoDescargado>().Where(c => c.cuaderno == code).FirstOrDefault();
        // A notebook that is not downloaded, or whose local version is at or above the online one,
        // needs no update; with local 2 and online 3 the row is deleted and true is returned,
        // after which isDownloadedCuaderno gives false for that code.
        if (cuaderno == null || cuaderno.version >= onlineVersion)
        {
            return false;
        }
        connection.Execute("delete from CuadernoDescargado where cuaderno = ?", code);
        return true;
    }

    public Puntuacion getScore(string notebook, string sheet)
    {
        Puntuacion score = connection.Table<Puntuacion>().Where(p => p.cuaderno == notebook && p.ficha == sheet).FirstOrDefault();
        // A sheet with no saved score gives an unsaved record with 0 stars, never null.
        return score ?? new Puntuacion { cuaderno = notebook, ficha = sheet, Stars = 0 };
    }

    public void saveScore(string notebook, string sheet, int stars)
    {
        connection.Execute("delete from Puntuacion where cuaderno = ? and ficha = ?", notebook, sheet);
        connection.Insert(new Puntuacion { cuaderno = notebook, ficha = sheet, Stars = stars });
    }

    public void deleteREcordsUser()
    {
        connection.DeleteAll<Puntuacion>();
    }
}
