/// <summary>
/// Describes one body variant: a main mesh path, texture, detail and clothes paths, and named
/// animation sets for idle, angry, happy, facepalm, point, walk, talk and smirk. `PetPartsConfig`
/// indexes `Textures` and `DetailParts` by the pet's genom IDs.
/// </summary>
public class PartsConfig 
{
    public string MainMesh { get; set; }
    public string[] Textures { get; set; }
    public string[] DetailParts { get; set; }
    public string[] Clothes { get; set; }

    public AnimationsConfig IdleAnims { get; set; }
    public AnimationsConfig AngryAnims { get; set; }
    public AnimationsConfig HappyAnims { get; set; }
    public AnimationsConfig FacepalmAnims { get; set; }
    public AnimationsConfig PointAnims { get; set; }

    public AnimationsConfig WalkAnims { get; set; }
    public AnimationsConfig TalkAnims { get; set; }
    public AnimationsConfig SmirkAnims { get; set; }
}
