using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;

public class FileIO : MonoBehaviour 
{
    public static bool Exists(string fileName)
    {
        // All names are relative to persistentDataPath.
        string savePath = Application.persistentDataPath + "/" + fileName;
        return File.Exists(savePath);
    }

    public static void Save(object writeData, string fileName)
    {
        string savePath = Application.persistentDataPath + "/" + fileName;
        // File.Create truncates any existing file first, so a failed save leaves it empty or
        // partial.
        FileStream file = File.Create(savePath);
        BinaryFormatter bf = new BinaryFormatter();
        try
        {
            bf.Serialize(file, writeData);
        }
        catch (SerializationException e)
        {
            Debug.Log("Failed to serialize. Reason: " + e.Message);
        }
        finally
        {
            file.Close();
            file.Dispose();
        }
    }

    public static object Load(string fileName)
    {
        string savePath = Application.persistentDataPath + "/" + fileName;
        object readData = null;

        // Returns null when the file is missing or cannot be deserialized, and callers must cast
        // the result.
        if (File.Exists(savePath))
        {
            FileStream file = File.Open(savePath, FileMode.Open);
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                readData = bf.Deserialize(file);
            }
            catch (SerializationException e)
            {
                Debug.Log("Failed to deserialize. Reason: " + e.Message);
            }
            finally
            {
                file.Close();
            }
        }
        return readData;
    }
}
