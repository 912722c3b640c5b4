/// <summary>
/// Holds one achievement's fixed definition (lookup key, display name, progress count needed,
/// description and an optional before-unlock text), with every value set once by the constructor
/// and read-only outside the class.
/// </summary>
public class AchievementData
{
    public string Reference { get; private set; }
    public string Name { get; private set; }
    public int ProgressRequired { get; private set; }
    public string Description { get; private set; }
    public string DescriptionBeforeUnlock { get; private set; }

    public AchievementData(string reference, string name, int progressRequired, string description, string descriptionBeforeUnlock)
    {
        Reference = reference;
        Name = name;
        ProgressRequired = progressRequired;
        Description = description;
        DescriptionBeforeUnlock = descriptionBeforeUnlock;
    }
}
