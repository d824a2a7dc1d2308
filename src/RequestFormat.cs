/// <summary>
/// Request formats: XML is 0 and JSON is 1.
/// </summary>
public enum RequestFormat
{
    XML,
    JSON
}
