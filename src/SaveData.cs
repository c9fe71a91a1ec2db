/*
 * Holds per-scene widget state for a profile and converts it to and from dictionaries and JSON.
 * SaveData keys one WidgetStateData tree per scene ID; saveScene merges a scene's fresh state into
 * it and loadScene applies it back. Each WidgetStateData node holds raw values in a WidgetData
 * dictionary plus named children, and getData prunes empty nodes to null. GetStateData produces
 * the dictionary form that ApplyStateData reads back, while writeDataText builds a text form in
 * which each level is encoded as a JSON string.
 */
using System;
using System.Collections.Generic;
using HSMiniJSON;
using UnityEngine;

    public class SaveData
    {
        #region Variable Members

        public myProfile profile = null;
        /// <summary>
        /// Maps a scene ID to that scene's saved widget tree.
        /// </summary>
        public Dictionary<string, WidgetStateData> sceneStates = new Dictionary<string, WidgetStateData>();

        // Dynamic User Data Set
        public Dictionary<string, object> _userObjectData = new Dictionary<string, object>();

        #endregion

        #region Constructors
        public SaveData() { }

        public SaveData(myProfile theCallingProfile)
        {
            profile = theCallingProfile;
        }
        #endregion

        #region Manipulation Methods
        public void saveScene(ref Scene scene)
        {
            WidgetStateData data = scene.getState();

            // A scene saved before is merged, so keys missing from the new state keep their old
            // values; a first save stores the new tree object itself.
            if (sceneStates.ContainsKey(scene.id))
            {
                sceneStates[scene.id].UpdateData(data);
            }
            else
            {
                sceneStates.Add(scene.id, data);
            }

            // The JSON is only tested for emptiness. It is non-empty when the scene's state has
            // any raw or child data, and in that case the current scene gets SetDefaultProperties.
            string json = GetStateURL(scene.id, data);

            if (!string.IsNullOrEmpty(json))
                Game.current.currentScene.SetDefaultProperties();
        }

        public void loadScene(ref Scene scene)
        {
            if (sceneStates.ContainsKey(scene.id))
            {
                scene.applyState(sceneStates[scene.id]);
            }
        }

        public string GetStateURL(string sceneID, WidgetStateData data)
        {
            string result = string.Empty;

            Dictionary<string, object> relevantStates = new Dictionary<string,object>();

            Dictionary<string, object> stateDict = data.getData();
            // getData returns null for an empty tree, which leaves the result as an empty string
            // instead of JSON.
            if (stateDict != null)
            {
                relevantStates.Add(sceneID, data.getData());
            }

            if(relevantStates.Count > 0)
                result = Json.Serialize(relevantStates);

            return result;
        }

        public string GetStateURL()
        {
            string result = string.Empty;

            Dictionary<string, object> relevantStates = new Dictionary<string,object>();
            // Scenes with no data are written with a null value instead of being left out.
            foreach (KeyValuePair<string, WidgetStateData> entry in sceneStates)
            {
                relevantStates.Add(entry.Key, entry.Value.getData());
            }

            if(relevantStates.Count > 0)
                result = Json.Serialize(relevantStates);

            return result;
        }

        public Dictionary<string, object> getStateChanges()
        {
            // Builds the same mapping as GetStateURL() before serialization, with empty scenes
            // included as null.
            Dictionary<string, object> relevantStates = new Dictionary<string,object>();
            foreach (KeyValuePair<string, WidgetStateData> entry in sceneStates)
            {
                relevantStates.Add(entry.Key, entry.Value.getData());
            }
            return relevantStates;
        }
        #endregion

        public Dictionary<string, object> GetStateData()
        {
            // ApplyStateData reads this form back, skipping the null entries.
            Dictionary<string, object> relevantStates = new Dictionary<string, object>();
            foreach (KeyValuePair<string, WidgetStateData> entry in sceneStates)
            {
                relevantStates.Add(entry.Key, entry.Value.getData());
            }
            return relevantStates;
        }

        /// <summary>
        /// Uses Add, so a scene ID already in sceneStates throws ArgumentException. Each non-null
        /// value must be a string-keyed dictionary for the WidgetStateData constructor.
        /// </summary>
        internal void ApplyStateData(Dictionary<string, object> data)
        {
            if (data != null)
            {
                foreach (var item in data)
                {
                    if (item.Value != null)
                        sceneStates.Add(item.Key, new WidgetStateData(item.Value as Dictionary<string, object>));
                }
            }
        }

        public string writeDataText()
        {
            if (sceneStates.Count == 0)
            {
                // An empty set yields a single space, not an empty string.
                return " ";
            }
            else
            {
                string finalDataString = "{\"widget\": {";

                foreach (KeyValuePair<string, WidgetStateData> entry in sceneStates)
                {
                    // Comparing against the bare prefix tells the first entry apart, so commas go
                    // only between entries, as in {"widget": {"a":..., "b":...} }.
                    if (finalDataString != "{\"widget\": {")
                    {
                        finalDataString += ", ";
                    }
                    finalDataString += "\"" + entry.Key + "\":" + entry.Value.writeDataText();
                }

                return finalDataString + "} }";
            }
        }
    }

    [System.Serializable()]
    public class WidgetData
    {
        /// <summary>
        /// The raw key/value store of a WidgetStateData node; getData hands out this dictionary
        /// object itself.
        /// </summary>
        public Dictionary<string, object> dataList = new Dictionary<string, object>();

        public WidgetData()
        {
        }

        public void Enqueue(int item)
        {
        }

        public int Dequeue()
        {
            return 0;
        }
    }

    [System.Serializable()]
    public class WidgetStateData
    {
        public Dictionary<string, WidgetStateData> childData = new Dictionary<string, WidgetStateData>();

        public WidgetData rawData = new WidgetData();

        public WidgetStateData() { }

        /// <summary>
        /// Reads the shape getData produces: "rawData" must be a string-keyed dictionary, and each
        /// "childData" value is built recursively.
        /// </summary>
        public WidgetStateData(Dictionary<string, object> dict)
        {
            if (dict.ContainsKey("rawData"))
            {
                rawData.dataList = dict["rawData"] as Dictionary<string, object>;
            }

            if (dict.ContainsKey("childData"))
            {
                var childDict = dict["childData"] as Dictionary<string, object>;

                foreach (KeyValuePair<string, object> e in childDict)
                {
                    childData.Add(e.Key, new WidgetStateData(e.Value as Dictionary<string, object>));
                }
            }
        }

        public string writeDataText()
        {
            Dictionary<string, object> output = new Dictionary<string, object>();

            if (rawData.dataList.Count > 0)
            {
                // Serialize is applied per level: the raw dictionary becomes a JSON string, which
                // is then serialized again as a string value. Child text is nested the same way,
                // so readers must parse each level separately.
                output.Add("rawData", Json.Serialize(rawData.dataList));
            }

            if (childData.Count > 0)
            {
                var childOutput = new Dictionary<string, object>();
                foreach (KeyValuePair<string, WidgetStateData> entry in childData)
                {
                    childOutput.Add(entry.Key, entry.Value.writeDataText());
                }
                if (childOutput.Count > 0)
                {
                    output.Add("childData", Json.Serialize(childOutput));
                }
            }

            return Json.Serialize(output);
        }

        public Dictionary<string, object> getData()
        {
            // Returns null for a node with no raw values and no non-empty children. Empty branches
            // are pruned this way, so a child holding only empty grandchildren is dropped as well.
            Dictionary<string, object> outputData = new Dictionary<string, object>();

            if (rawData.dataList.Count > 0)
            {
                outputData.Add("rawData", rawData.dataList);
            }

            if (childData.Count > 0)
            {
                Dictionary<string, object> childDictionary = new Dictionary<string, object>();
                foreach (KeyValuePair<string, WidgetStateData> entry in childData)
                {
                    Dictionary<string, object> data = entry.Value.getData();
                    if (data != null)
                    {
                        childDictionary.Add(entry.Key, data);
                    }
                }
                if (childDictionary.Count > 0)
                {
                    outputData.Add("childData", childDictionary);
                }
            }

            if (outputData.Count > 0)
                return outputData;
            
            return null;
        }

        public void debugPrint()
        {
            string dbgstring = string.Empty;
            foreach (KeyValuePair<string, object> item in rawData.dataList)
            {
                dbgstring += item.Key + "," + item.Value.ToString() + " ";
            }
            MonoBehaviour.print( dbgstring );
        }

        public void UpdateData(WidgetStateData newData)
        {
            // Merges instead of replacing: raw keys are overwritten or added, known children merge
            // recursively, and new children are stored as the same objects held by newData.
            // Nothing present only in this node is removed.
            foreach(KeyValuePair<string, object> entry in newData.rawData.dataList)
            {
                if (rawData.dataList.ContainsKey(entry.Key))
                {
                    rawData.dataList[entry.Key] = entry.Value;
                }
                else
                {
                    rawData.dataList.Add(entry.Key, entry.Value);
                }
            }
 
            foreach (KeyValuePair<string, WidgetStateData> entry in newData.childData)
            {
                if (childData.ContainsKey(entry.Key))
                {
                    childData[entry.Key].UpdateData(entry.Value);
                }
                else
                {
                    childData.Add(entry.Key, entry.Value);
                }
            }

        }
    }
