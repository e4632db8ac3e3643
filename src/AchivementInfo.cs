public class AchivementInfo
{
	public AchivementType type;
	public Tank damagedTank;
	public DamageInfo damageInfo;
	public int damageHealthPoints;
	public WeaponGeneral weapon;
	public WeaponOnTerrainInfo terrainWeaponInfo;
	public Mine mine;
}
