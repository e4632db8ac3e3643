using System.Collections.Generic;
using UnityEngine;

public class LandExploderEmpty : WeaponGeneral
{
    [HeaderAttribute("LandExploder Exploder"), SerializeField]
    private float ExplosionFrequencyCoeff = 10.0f;

    private List<LandExploderBorder> exploderBorders = new List<LandExploderBorder>();
    private float timeSinceEnable;

    public List<LandExploderBorder> ExploderBorders {
        get { return exploderBorders; }
        set { exploderBorders = value; }
    }

    /// <summary>
    /// Each piece unregisters from its borders, and whichever piece leaves a border empty destroys
    /// it.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < ExploderBorders.Count; i++)
        {
            ExploderBorders[i].RemoveWeapon(this);
            if (ExploderBorders[i].ActiveWeapons.Count == 0)
            {
                Destroy(ExploderBorders[i].gameObject);
            }
        }
    }

    public override void UpdateWeapon(float deltaTime)
    {
        timeSinceEnable += deltaTime;

        // Even number n fires after n / coeff seconds and odd n after (n + 1) / coeff, so pieces 1
        // and 2 fire together, then 3 and 4. Example: coeff 10 and piece 3 gives 0.4 s.
        if (DivideNumber % 2 == 0 && timeSinceEnable >= DivideNumber / ExplosionFrequencyCoeff || DivideNumber % 2 != 0 && timeSinceEnable >= (DivideNumber + 1) / ExplosionFrequencyCoeff)
        {
            DestroyTerrainActivity();
        }

        base.UpdateWeapon(deltaTime);
    }

    protected override void StartMovingAction()
    {
        // Kept invisible until DestroyTerrainActivity sets the scale back to one.
        CachedTransform.localScale = Vector3.zero;

        base.StartMovingAction();
    }

    protected override void DestroyTerrainActivity()
    {
        base.DestroyTerrainActivity();

        IncreaseDecreaseTerrain();
        ExplosionActions();

        CachedTransform.localScale = Vector3.one;

        IsNeedDestroy = true;
    }
}
