/*
 * Static helpers that read or write a whole text file in one call. ReadTextFile tries the exact
 * path first, then the same path with ".txt" appended. It returns null when neither file exists or
 * the reader cannot be opened.
 */
using System;
using System.IO;
using UnityEngine;

public class CommonUtils
{
    public CommonUtils()
    {
    }

    public static string ReadTextFile(string sFileName)
    {
        string fileToUse = String.Empty;

        if (File.Exists(sFileName))
        {
            fileToUse = sFileName;
        }
        else if (File.Exists(sFileName + ".txt"))
        {
            // Example: "level1" with no such file but an existing "level1.txt" reads "level1.txt".
            fileToUse = sFileName + ".txt";
        }
        else
        {
            return null;
        }

        StreamReader theReader = null;
        // Declare a StreamReader variable.
        try
        {
            theReader = new StreamReader(fileToUse);
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Something went wrong with read.  " + ex.Message);
            return null;
        }
        string sResult = theReader.ReadToEnd();
        theReader.Close();
        return sResult;
    }

    public static void WriteTextFile(string sFilePathAndName, string sTextContents)
    {
        // This StreamWriter constructor overwrites any existing file. WriteLine adds a line
        // terminator after the contents, so the file ends with one newline more than the string
        // holds.
        StreamWriter sw = new StreamWriter(sFilePathAndName);
        sw.WriteLine(sTextContents);
        sw.Flush();
        sw.Close();
    }
}
