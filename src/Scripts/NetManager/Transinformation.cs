/*
 * Tracks transfer lengths that are kept out of JSON serialization.
 */
using UnityEngine;
using Newtonsoft.Json;
public class Transinformation
{
    [JsonIgnore]
    public long length;
    [JsonIgnore]
    public long currentLength;
    [JsonIgnore]
    public long lastLength;
    public Transinformation()
    {
    }
}
