/*
 * Sets a left and right sprite by sprite id from two grade values.
 */
using UnityEngine;

public class TankIcon : MonoBehaviour
{
  [SerializeField]
  private tk2dSprite leftIconSprite;
  [SerializeField]
  private tk2dSprite rightIconSprite;

  private void SetNewSpriteByGrade(int leftTankGrade, int rightTankGrade)
  {
    this.leftIconSprite.SetSprite(leftTankGrade);
    this.rightIconSprite.SetSprite(rightTankGrade);
  }
}
