// Stand-ins for iOS Native's iCloud values (iCloudData) and the wrapper the game signals them in
// (CloudData). iCloud is not rebuilt: nothing ever arrives from it.
using System.Globalization;

public class iCloudData
{
    public string key { get; private set; }
    public string stringValue { get; private set; }

    public float floatValue
    {
        get
        {
            float value;
            float.TryParse(stringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(stringValue); }
    }

    public iCloudData(string key, string stringValue)
    {
        this.key = key;
        this.stringValue = stringValue;
    }
}

public class CloudData
{
    public iCloudData data { get; private set; }

    public CloudData(iCloudData data)
    {
        this.data = data;
    }
}
