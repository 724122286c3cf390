using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization.Formatters.Binary;  
using System.Runtime.Serialization.Formatters;         
using System.Diagnostics;         

namespace Obvevia
{
    /// <summary>
    /// Static helpers that write object graphs to files or byte arrays in SOAP or binary format and
    /// read them back.
    /// </summary>
    public class Serializer
    {
        public Serializer()
        {

        }

        /// <summary>
        /// Serializes an object, or an object graph, and writes it to the given file name.
        /// </summary>
        /// <param name="Instance">The root of the object graph that is being serialized. All child objects will be serialized.</param>
        /// <param name="Filename">The file on disk, for example, c:\autoexec.bat.</param>
        /// <param name="BinarySerialization">True to serialize in binary format; otherwise, objects will be serialized in Simple Object Access Protocol (SOAP) format.</param>
        /// <returns>True if the object was successfully serialized; otherwise, false.</returns>
        public static bool SerializeObject(object Instance, string Filename, bool BinarySerialization)
        {
            // Stays true unless an exception is caught; failures are traced, never rethrown, so
            // callers must check this result.
            bool Succeeded = true;

            if (BinarySerialization == false)
            {
                Stream SerializationStream = null;

                try
                {
                    // FileMode.Create truncates an existing file, so a failure partway through
                    // serialization leaves a partial file behind.
                    SerializationStream = File.Open(Filename, FileMode.Create);

                    SoapFormatter TheSerializer = new SoapFormatter();

                    TheSerializer.Serialize(SerializationStream, Instance);
                }
                catch (Exception Ex)
                {
                    Succeeded = false;

                    System.Diagnostics.Trace.TraceError(Ex.ToString());
                }
                finally
                {
                    // Null when opening the file threw; closing in finally releases the handle
                    // even when Serialize fails.
                    if (SerializationStream != null)
                        SerializationStream.Close();
                }
            }
            else
            {
                Stream SerializationStream = null;

                try
                {
                    BinaryFormatter TheSerializer = new BinaryFormatter();

                    SerializationStream = new FileStream(Filename, FileMode.Create);

                    TheSerializer.Serialize(SerializationStream, Instance);
                }
                catch (Exception Ex)
                {
                    Succeeded = false;

                    System.Diagnostics.Trace.TraceError(Ex.ToString());
                }
                finally
                {
                    if (SerializationStream != null)
                        SerializationStream.Close();
                }

            }

            return Succeeded;
        }

        /// <summary>
        /// Deserializes an object from a file on disk.
        /// </summary>
        /// <param name="Filename">The file at the root of the object's serialized data.</param>
        /// <param name="BinarySerialization">True to deserialize from binary; otherwise, objects were serialized in SOAP format.</param>
        /// <returns>The deserialized object.</returns>
        public static Object DeSerializeObject(string Filename, bool BinarySerialization)
        {
            // Stays null on any caught failure, which the caller cannot tell apart from a stored
            // null graph.
            Object DeserializedObject = null;

            if (BinarySerialization == false)
            {
                Stream DeserializationStream = null;

                try
                {
                    DeserializationStream = File.Open(Filename, FileMode.Open);

                    SoapFormatter TheSerializer = new SoapFormatter();

                    // Simple assembly style matches types by assembly name only, so data written
                    // by another version of the assembly can still be read.
                    TheSerializer.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

                    DeserializedObject = TheSerializer.Deserialize(DeserializationStream);
                }
                catch (Exception Ex)
                {
                  System.Diagnostics.Trace.TraceError(Ex.ToString());
                }
                finally
                {
                    if (DeserializationStream != null)
                        DeserializationStream.Close();
                }
            }
            else  // Serialize/deserialize in the native binary format.
            {
                BinaryFormatter TheSerializer = new BinaryFormatter();

                FileStream DeserializationStream = new FileStream(Filename, FileMode.Open);

                try
                {
                    // Same name-only assembly matching as in the SOAP branch.
                    TheSerializer.AssemblyFormat = FormatterAssemblyStyle.Simple;

                    DeserializedObject = TheSerializer.Deserialize(DeserializationStream);
                }
                catch (Exception Ex)
                {
                    System.Diagnostics.Trace.TraceError(Ex.ToString());
                }
                finally
                {
                    if (DeserializationStream != null)
                        DeserializationStream.Close();
                }

            }

            return DeserializedObject;

        }

        /// <summary>
        /// Serialize an object into a byte array.
        /// </summary>
        public static byte[] SerializeToBytes(object obj)
        {
            byte[] byteArray = null;
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    BinaryFormatter serializer = new BinaryFormatter();
                    serializer.Serialize(ms, obj);
                    ms.Flush();
                    // ToArray copies only the bytes written, not the stream's spare capacity.
                    byteArray = ms.ToArray();
                }
                catch(Exception ex)
                {
                    // Failures here go to the console instead of Trace; the method then returns
                    // null.
                    Console.WriteLine(ex.ToString());
                }
            }
            return byteArray;
        }

        /// <summary>
        /// Deserialize a byte array into an object.
        /// </summary>
        public static object DeserializeFromBytes(byte[] byteArray)
        {
            using (MemoryStream rawBytes = new MemoryStream(byteArray))
            {
                try
                {
                    BinaryFormatter serializer =
                        new BinaryFormatter();
                    // Name-only assembly matching, as in DeSerializeObject.
                    serializer.AssemblyFormat = FormatterAssemblyStyle.Simple;
                    // Returning inside using still disposes the stream before the caller gets the
                    // object.
                    return serializer.Deserialize(rawBytes);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.ToString());
                }
            }
            // Reached only when deserialization threw.
            return null;
        }
    }
}
