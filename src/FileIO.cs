/*
 * Persists objects as binary-formatted files under Application.persistentDataPath, each addressed
 * by a bare file name joined with a slash. Save writes the file, and Load reads it back through a
 * type binder that limits which types deserialization may create. Exists lets callers check for a
 * file before loading it.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;

public class FileIO : MonoBehaviour 
{
    public static bool Exists(string fileName)
    {
        string savePath = Application.persistentDataPath + "/" + fileName;
        return File.Exists(savePath);
    }

    public static void Save(object writeData, string fileName)
    {
        // File.Create truncates any existing file of this name before serialization begins.
        string savePath = Application.persistentDataPath + "/" + fileName;
        FileStream file = File.Create(savePath);
        BinaryFormatter bf = new BinaryFormatter();
        // Only serialization errors are logged here; any other exception still propagates after
        // the finally block closes the stream.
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
        // This stays null when the file is missing or deserialization fails, so callers must check
        // for null before casting the result.
        object readData = null;

        if (File.Exists(savePath))
        {
            FileStream file = File.Open(savePath, FileMode.Open);
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SavedTypeBinder();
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

    /// <summary>
    /// The game saves only strings and the asset bundle hash list. A file naming any other type is
    /// refused, so loading it creates nothing.
    /// </summary>
    private sealed class SavedTypeBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(AssetBundleManifestHashInfo).FullName)
            {
                return typeof(AssetBundleManifestHashInfo);
            }
            // Load catches this exception, logs it and returns null.
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
