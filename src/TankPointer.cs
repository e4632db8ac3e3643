/*
 * Keeps a pointer on the aim circle of its tank each LateUpdate and disables itself once that tank
 * is no longer alive. Every enable restarts all the arrow tweens. Tank has to be set before the
 * first LateUpdate.
 */
using UnityEngine;

public class TankPointer : MonoBehaviour
{
	#region Serialized fields
	
	[SerializeField]
	private Tweener[] arrowsTweens;
	
	#endregion
	
	#region Properties
	
    public Tank Tank { get; set; }
	
	#endregion
	
	#region Unity methods

    private void LateUpdate()
    {
        transform.position = Tank.AimCircle.transform.position;
        // The position is still updated on the frame the tank dies, before the pointer hides.
        if (!Tank.IsAlive)
        {
            gameObject.SetActive(false);
        }
    }

	protected virtual void OnEnable()
	{
		foreach(Tweener tween in arrowsTweens)
		{
			tween.Play();
		}
	}
	
	#endregion
}
