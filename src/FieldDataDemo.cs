using System;
using System.Collections.Generic;


[Serializable]
public class FieldDataDemo
{
    public int exp;
    public int lvl;

    public FieldDataDemo()
    {
        exp = 0;
        lvl = 0;
    }


    public string SerializedValue
    {
        get
        {
            // Key names here must match the ones Deserialize reads back, so renaming either side
            // breaks round-tripping.
            var wrapper = new Dictionary<string, object>();
            wrapper.Add("Exp", exp);
            wrapper.Add("Lvl", lvl);          
            return MiniJSON.Json.Serialize(wrapper);
        }
    }

  
    public void Deserialize(string jsonString)
    {
        var dict = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;
        // Input must be a JSON object holding both keys; Convert.ToInt32 accepts whichever numeric
        // type the parser produced.
        exp = Convert.ToInt32(dict["Exp"]);
        lvl = Convert.ToInt32(dict["Lvl"]);
        
    }

}
