/*
 * Pointer variant whose OnEnable does no work. It scales its animation offset by the retina
 * multiplier in Start and can activate itself after a scheduled delay.
 */
using UnityEngine;

public class WaitAnimation : TankPointer
{
    [SerializeField]
    private Transform animation;

    protected override void OnEnable()
    {

    }

	private void Start ()
	{
        animation.localPosition *= GameManager.RetinaMultiplier;
	}

    public void ShowWithDelay(float delay)
    {
        // The object stays as it is until the scheduler fires, then it is activated.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => { gameObject.SetActive(true); }, delay);
    }
}
