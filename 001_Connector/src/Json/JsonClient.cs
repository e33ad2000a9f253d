/*
 * Saves an object to a file as JSON and loads it back with Newtonsoft.Json, wrapping each outcome
 * in a JsonResult instead of throwing. Any exception from opening, writing, reading or
 * deserializing is caught and returned as IsSuccess false with the exception's message, and Data
 * is filled only by a successful read.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace Connector.Json
{
    public class JsonClient
    {
        public JsonResult<T> WriteToFile<T>(string path, T data)
        {
            try
            {
                // A StreamWriter opened on a path replaces any existing file, so after a write the
                // file holds one JSON document followed by a newline.
                using (StreamWriter file = new StreamWriter(path))
                {
                    string json = JsonConvert.SerializeObject(data);
                    file.WriteLine(json);
                }
            }
            catch (Exception error)
            {
                return new JsonResult<T> { IsSuccess = false, Message = error.Message };
            }

            return new JsonResult<T> { IsSuccess = true };
        }

        public JsonResult<T> ReadFromFile<T>(string path)
        {
            try
            {
                using (StreamReader file = File.OpenText(path))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    T data = (T)serializer.Deserialize(file, typeof(T));
                    return new JsonResult<T> { Data = data, IsSuccess = true };
                }
            }
            catch (Exception error)
            {
                return new JsonResult<T> { IsSuccess = false, Message = error.Message };
            }
        }
    }
}
