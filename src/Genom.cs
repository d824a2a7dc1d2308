using System;
using System.Reflection;

/// <summary>
/// A pet's appearance, serialised as "_Gender_BodyId_TextureId_DetailId"; the field order follows
/// reflection's property order.
/// </summary>
public class Genom
{
    /// <summary>
    /// Gets or sets the gender.
    /// </summary>
    /// <value>The gender.</value>
    public int Gender { get; set; }

    /// <summary>
    /// Gets or sets the body identifier.
    /// </summary>
    /// <value>The body identifier.</value>
    public int BodyId { get; set; }

    /// <summary>
    /// Gets or sets the texture identifier.
    /// </summary>
    /// <value>The texture identifier.</value>
    public int TextureId { get; set; }

    /// <summary>
    /// Gets or sets the detail identifier.
    /// </summary>
    /// <value>The detail identifier.</value>
    public int DetailId { get; set; }

    /// <summary>
    /// Derived from Gender, where Gender.Mob marks a mob. Internal, so GetProperties leaves it out
    /// of the genome string.
    /// </summary>
    internal PetType PetType
    {
        get { return Gender == (int)global::Gender.Mob ? PetType.Mob : PetType.Pet; }
    }

    public Genom()
    {

    }

    public Genom(string gen)
    {
        SetGenom(gen);
    }

    public override string ToString()
    {
        string genom = string.Empty;

        // ToString and SetGenom depend on GetProperties returning the same order; adding a
        // property changes the string format.
        var properties = GetType().GetProperties();
        foreach (var property in properties)
        {
            genom += "_" + property.GetValue(this, BindingFlags.GetProperty, null, null, null );
        }

        return genom;
    }

    public void SetGenom(string gen)
    {
        AssertUtils.NotNull(gen, "gen");

        // Empty pieces are dropped, so "_1_2_3_0" and "1_2_3_0" parse alike; fewer than four
        // pieces, or a piece that is not a number, throws.
        var genParts = gen.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
        var properties = GetType().GetProperties();
        for (int i = 0; i < properties.Length; i++)
        {
            properties[i].SetValue(this, int.Parse(genParts[i]), BindingFlags.SetProperty, null, null, null);
        }
    }
}
