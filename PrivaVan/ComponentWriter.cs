/*
 * Writes string, analog and digital values into a per-processor JSON document held in
 * FileProcessor.objectDictionary, addressed by a dotted path. Each typed Write method wraps its
 * value in a JValue and passes it through WriteToken into the static ProcessToken, which runs
 * under one lock shared by all instances. If the path already resolves, EditObject replaces the
 * token. Otherwise ProcessToken walks the path one segment at a time, creating missing objects,
 * properties and null-padded arrays, and calls EditObject once the full path exists. Configure
 * must set ProcessorID first, since that ID picks the document.
 */
using System;
using Crestron.SimplSharp;                        
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace PrivaVan
{
    public class ComponentWriter :  IComponent,IComponentWriter
    {
        private IProcessor Processor;
        /// <summary>
        /// Key into FileProcessor.objectDictionary that selects which JSON document this writer
        /// edits.
        /// </summary>
        private ushort procID;

        public IProcessor myProcessor { get => Processor; set => Processor = value;}
        public ushort ProcessorID { get => procID; set => procID = value; }

        public void SetProcessor(IProcessor newProcessor)
        {
        }

        /// <summary>
        /// Only records the ID; no document is looked up or created until the first write.
        /// </summary>
        public void Configure(ushort processorID)
        {
            try
            {
                ProcessorID = processorID;
            }
            catch (Exception e)
            {

                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in ComponentWriter.Configure : " + e.Message);
                ErrorLog.Exception("Exception Occurred in ComponentWriter.Configure",e);

            }
        }

        /// <summary>
        /// Static, so writes from every ComponentWriter instance, across all processor IDs, are
        /// serialized through this one lock.
        /// </summary>
        static CCriticalSection writeLock = new CCriticalSection();
        public void WriteString(string JsonPath, string data)
        {

            JValue token = new JValue(data);
            WriteToken(JsonPath, token);

        }
        public void WriteAnalog(string JsonPath, ushort data)
        {

            JValue token = new JValue(data);
            WriteToken(JsonPath, token);

        }
        public void WriteDigital(string JsonPath, ushort data)
        {
            // Any nonzero value becomes true and 0 becomes false; for example 65535 writes true.
            JValue token = new JValue(data > 0);
            WriteToken(JsonPath, token);

        }

        /// <summary>
        /// Uses this instance's ProcessorID, so if Configure has not run, writes go to the document
        /// keyed 0.
        /// </summary>
        public void WriteToken(string JsonPath, JValue newValue)
        {

            ProcessToken(JsonPath, newValue, ProcessorID);

        }

        static void ProcessToken(string JsonPath, JValue newValue, ushort processorID)
        {
            try
            {
                // The lock is entered inside the try so the finally block releases it even when
                // building or editing throws.
                writeLock.Enter();
                // Starts from an empty object when the processor has no document yet; it is stored
                // in the dictionary only if EditObject succeeds.
                JObject readObject = new JObject();
                if (FileProcessor.objectDictionary.ContainsKey(processorID))
                {
                    // This is a reference to the stored document, so every change below edits it
                    // in place, even if the final write later fails.
                    readObject = FileProcessor.objectDictionary[processorID];
                }
                JToken writeToken = readObject.SelectToken(JsonPath);

                //current token is null need to recreate structure
                if (writeToken == null)
                {
                    // Example: "a.b[2].c" splits into "a", "b[2]" and "c"; testPath grows to "a",
                    // "a.b[2]" and then "a.b[2].c", while parentPath trails one step behind.
                    string[] tempArray = JsonPath.Split('.');
                    string testPath = "";
                    string parentPath = "";
                    string wildPath="";
                    string propertyString="";

                    // Matches a step that ends in a numeric index: "b[2]" gives name "b" and index
                    // 2. Steps without brackets go to the plain-property branch.
                    string arrayPattern = @"(?<name>.*)\[(?<index>\d+)\]";

                    Regex r = new Regex(arrayPattern);

                    foreach (string step in tempArray)
                    {
                        if (testPath != "")
                        {
                            testPath += "." + step;

                        }
                        else
                        {
                            testPath = step;

                        }

                        if(parentPath!="")
                        {
                            // wildPath is the parent path plus a dot, used to look up the bare
                            // property name without its index.
                            wildPath = parentPath + ".";
                        }
                        else
                        {
                            wildPath = "";
                        }


                        // Steps that already resolve are skipped, so existing structure is kept
                        // and only missing pieces are built.
                        if (readObject.SelectToken(testPath) == null)
                        {
                            Match match = r.Match(step);
                            if (match.Success)
                            {
                                propertyString = match.Groups["name"].Value;
                                int index = Int32.Parse(match.Groups["index"].Value);
                                // Looks up the array property itself, for example "a.b" for the
                                // step "b[2]".
                                JToken propertyToken = readObject.SelectToken(string.Format("{0}{1}",wildPath, propertyString));
                                if(propertyToken==null)
                                {


                                    JToken readToken = readObject.SelectToken(parentPath);

                                    if (readToken != null)
                                    {

                                        // A scalar parent is replaced by an object holding the new
                                        // array, because a value cannot carry properties.
                                        if (readToken is JValue)
                                        {
                                            JValue tempValue = (JValue)readToken;

                                            JArray arrayToken = new JArray();
                                            // Creates index+1 null slots so that the target index
                                            // exists; index 2 gives three nulls.
                                            for (int i = 0; i < index+1; i++)
                                            {
                                                arrayToken.Add(null);
                                            }

                                            JObject objectToken = new JObject();
                                            objectToken.Add(propertyString, arrayToken);

                                            tempValue.Replace(objectToken);
                                        }

                                        if (readToken is JObject)
                                        {
                                            JObject objectToken = (JObject)readToken;


                                            JArray arrayToken = new JArray();
                                            for (int i = 0; i < index + 1; i++)
                                            {
                                                arrayToken.Add(null);
                                            }

                                           objectToken.Add(propertyString, arrayToken);
                                        }

                                    }
                                }
                                else
                                {
                                    // An existing array that is too short is padded with nulls up
                                    // to the index. For example, Count 1 and index 3 add three
                                    // nulls, giving Count 4. A property that is not an array is
                                    // left as it is.
                                    if (propertyToken is JArray)
                                    {
                                        JArray arrayToken = (JArray)propertyToken;

                                        if (index >= arrayToken.Count)
                                        {
                                            for (int i = arrayToken.Count; i < index+1; i++)
                                            {
                                                arrayToken.Add(null);
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            {
                                JToken propertyToken = readObject.SelectToken(string.Format("{0}{1}",wildPath, step));
                                propertyString = step;
                                if (propertyToken == null)
                                {


                                    JToken readToken = readObject.SelectToken(parentPath);

                                    if (readToken != null)
                                    {

                                        if (readToken is JArray)
                                        {
                                            JArray parentArray = (JArray)readToken;

                                            JValue tempValue = (JValue)propertyToken;

                                            parentArray.Add(tempValue);
                                            
                                        }

                                        // A missing property on an object is added with a null
                                        // value, which the next step or EditObject then fills.
                                        if (readToken is JObject)
                                        {
                                            JObject tempObject = (JObject)readToken;
                                            tempObject.Add(step,null);
                                        }

                                        // A scalar parent is swapped for an object holding the new
                                        // null property.
                                        if (readToken is JValue)
                                        {
                                            JValue tempValue = (JValue)readToken;

                                            JObject tempObject = new JObject();
                                            tempObject.Add(step,null);

                                            tempValue.Replace(tempObject);
                                        }

                                    }
                                }

                            }
                        }
                        // The current step becomes the parent for the next iteration.
                        parentPath = testPath;

                        // The write happens only at the last step, once the whole structure
                        // exists.
                        if (testPath == JsonPath)
                        {
                            EditObject(JsonPath, newValue, readObject, processorID);
                        }

                    }
                }
                else
                {
                    //current path is valid need to update
                   
                    EditObject(JsonPath, newValue, readObject, processorID);
                }
            }
            catch (Exception e)
            {

                // Any failure is logged and swallowed, so the caller gets no signal, and changes
                // already made to a stored document remain.
                GlobalDebugger.DebugPrint(processorID, "Exception Occurred in ComponentWriter.WriteToken : " + e.Message);
                ErrorLog.Exception("Exception Occurred in ComponentWriter.WriteToken", e);
            }
            finally
            {
                writeLock.Leave();
            }
           
        }

        /// <summary>
        /// Replaces the token at JsonPath with newValue, then stores the document under the
        /// processor ID. If the path still does not resolve, SelectToken returns null, Replace
        /// throws, and the exception is logged without anything being stored.
        /// </summary>
        static void EditObject(string JsonPath, JValue newValue, JObject writeObject, ushort processorID)
        {
            try
            {
                writeObject.SelectToken(JsonPath).Replace(newValue);


                // A new document is added on its first successful write. Otherwise the entry is
                // reassigned, which for a document taken from the dictionary is the same object.
                if (!FileProcessor.objectDictionary.ContainsKey(processorID))
                {
                    FileProcessor.objectDictionary.Add(processorID, writeObject);
                }
                else
                {
                    FileProcessor.objectDictionary[processorID] = writeObject;
                }


            }
            catch (Exception e)
            {

                GlobalDebugger.DebugPrint(processorID, "Exception Occurred in ComponentWriter.EditObject : " + e.Message);
                ErrorLog.Exception("Exception Occurred in ComponentWriter.EditObject", e);
            }


        }

    }
}
