/// <summary>
/// A weapon carried in a first-stage drone's barrel. On launch it reparents to the drone's
/// BarrelWeaponRoot and snaps onto it. After dividing, it hands control back to the drone.
/// ParentAssaultDrone must already be set by the drone's ChildEmitAction, because both overrides
/// read it.
/// </summary>
public class AssaultDronesInBarrel : WeaponGeneral
{
	public AssaultDronesFirstDevide ParentAssaultDrone
	{
		get;
		set;
	}

	protected override void StartMovingAction()
	{
		base.StartMovingAction();
		CachedTransform.parent = ParentAssaultDrone.BarrelWeaponRoot.transform;
		CachedTransform.position = ParentAssaultDrone.BarrelWeaponRoot.transform.position;
	}

	public override void AfterDivideAction()
	{
		ParentAssaultDrone.WeaponInBarrelOnDivideFinish();
	}
}
