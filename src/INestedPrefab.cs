using UnityEngine;

/// <summary>
/// Interface allowing nested prefab to be overriden.
/// This better assosiates prefab with its' possible children.
/// Though prefab can reference lots of other prefabs inside its' object hieararchy.
/// </summary>
public interface INestedPrefab
{
    /// <summary>
    /// Override prefab this object hierarchy was constructed from.
    /// Used to implement same logic, but with slightly different visuals or sound.
    /// </summary>
    /// <param name="oldPrefab">Prefab this hierarchy was constructed from.</param>
    void OverridePrefab(GameObject oldPrefab);
}
