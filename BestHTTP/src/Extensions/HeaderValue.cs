namespace BestHTTP.Extensions
{
    /// <summary>
    /// One token of a header: a key, with a value when it was written as key=value.
    /// </summary>
    public sealed class HeaderValue
    {
        public string Key { get; private set; }

        public string Value { get; private set; }

        public bool HasValue { get { return Value != null; } }

        public HeaderValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
