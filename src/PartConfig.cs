/// <summary>
/// Wraps one part path, set either through the constructor or the property.
/// </summary>
public class PartConfig 
{
    public PartConfig(string path)
    {
        PartPath = path;
    }

    public PartConfig()
    {
        
    }
    
    public string PartPath { get; set; }
}
