using System.Collections.Generic;
using UnityEngine;

public class GUIDamageInfoOverTankController : MonoBehaviour
{
	[SerializeField]
	private GUIDamageInfo damageInfoPrefab;

	[SerializeField]
	private float offsetY = 150f;

	public void ShowRoundDamageInfoOnTank(List<Tank> tanks)
	{
		foreach (Tank tank in tanks)
		{
			if (tank == null || damageInfoPrefab == null)
			{
				continue;
			}
			int damage = tank.LastHealthPoints - tank.HealthPoints;
			if (damage == 0)
			{
				continue;
			}
			GUIDamageInfo info = Instantiate(damageInfoPrefab, transform);
			info.transform.position = tank.transform.position + Vector3.up * offsetY * GameManager.RetinaMultiplier;
			info.transform.eulerAngles = Vector3.zero;
			info.ShowDamage(Mathf.Abs(damage), damage > 0);
		}
	}
}
