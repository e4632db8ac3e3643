/*
 * Draws a debug overlay with Unity's immediate-mode GUI each time CustomGUI_OnDebugGUI is called,
 * but only while gameManager.IsVisibleOnGUI is true. Labels show the wind and the selected weapon.
 * Buttons change the camera zoom, start feedback effects, change the current tank's weapon and
 * tank levels, move or stop the third enemy tank, cycle the player's weapon, and force a win or
 * loss. All of it works on fields and tanks inherited from LevelPlayerAndOneAiVsTwoAI, and the
 * shared weaponTypeNumber index links the weapon label to the Wep buttons.
 */
using UnityEngine;

public class LevelPlayerAndTwoAIVsThreeAI : LevelPlayerAndOneAiVsTwoAI
{
    public override void CustomGUI_OnDebugGUI()
    {
        if (gameManager.IsVisibleOnGUI)
        {
            // One style object serves every label in this call, so the font size set to 20 further
            // down also applies to the level labels drawn after it.
            GUIStyle myButtonStyle = new GUIStyle();
            myButtonStyle.fontSize = 30;
            myButtonStyle.fontStyle = FontStyle.Bold;
            myButtonStyle.normal.textColor = Color.red;
            myButtonStyle.alignment = TextAnchor.UpperLeft;
            // The "0." format rounds the wind to a whole number, so 3.6 is shown as "4 wind".
            GUI.Label(new Rect(210, 40, 200, 30), string.Format("{0:0.} wind", windVelocity), myButtonStyle);

            // The label reads AllCommonWeapons at weaponTypeNumber, which is kept in range only by
            // the wrap-around in the Wep buttons.
            if (PlayerTank.Weapons.Count > 0)
            {
                GUI.Label(new Rect(310, 90, 300, 30), string.Format("Weapon Type {0}", SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons[weaponTypeNumber].WeaponType), myButtonStyle);
            }

            if (GUI.Button(new Rect(0, 100, 100, 100), "Zoom -"))
            {
                CameraController.IsSwipe = true;
                // Larger Scale values are allowed up to minUserZoomScale and down to
                // maxUserZoomScale, so this button moves the camera out by 0.5 per press, for
                // example from 10 to 10.5.
                CameraController.SetScaleImmediately(Mathf.Clamp(CameraController.Scale + 0.5f, CameraController.LevelSettings.maxUserZoomScale,
                    CameraController.LevelSettings.minUserZoomScale));
                // Once the scale passes the fixed threshold of 14, the camera is moved to
                // minUserZoomScale through SetScale rather than set immediately.
                if (CameraController.Scale > 14f)
                    CameraController.SetScale(CameraInfo.SetCamera(0.23f, new Vector3(),
                        CameraController.LevelSettings.minUserZoomScale));
            }

            if (GUI.Button(new Rect(0, 200, 100, 100), "Zoom +"))
            {
                CameraController.IsSwipe = true;
                // The lower bound is maxUserZoomScale minus scaleRangeOnBounce, so the immediate
                // scale may go below maxUserZoomScale. The check below then sends it back to
                // maxUserZoomScale, which gives the bounce.
                CameraController.SetScaleImmediately(Mathf.Clamp(CameraController.Scale - 0.5f,
                    CameraController.LevelSettings.maxUserZoomScale - CameraController.LevelSettings.scaleRangeOnBounce,
                    CameraController.LevelSettings.minUserZoomScale));
                if (CameraController.Scale < CameraController.LevelSettings.maxUserZoomScale)
                    CameraController.SetScale(CameraInfo.SetCamera(0.23f, new Vector3(),
                        CameraController.LevelSettings.maxUserZoomScale));
            }

            if (GUI.Button(new Rect(Screen.width - 200, 300, 100, 100), "Hit feedback"))
            {
                // Only the second argument differs between these calls: 0 for a hit and 5 for a
                // combo.
                CurrentPositiveFeedback.StartFeedback(PositiveFeedbackType.HitDamage, 0);
            }

            if (GUI.Button(new Rect(Screen.width - 200, 400, 100, 100), "Cambo feedback"))
            {
                CurrentPositiveFeedback.StartFeedback(PositiveFeedbackType.Combo, 5);
            }

            if (GUI.Button(new Rect(Screen.width - 200, 500, 100, 100), "Stop feedback"))
            {
                CurrentPositiveFeedback.StopFeedback();
            }

            if (GUI.Button(new Rect(Screen.width - 200, 600, 100, 100), "No fuel feedback"))
            {
                CurrentPositiveFeedback.StartFeedback(PositiveFeedbackType.NoFuel, 0);
            }

            // The level buttons change the first weapon of CurrentTank, which may not be
            // PlayerTank. No limits are checked here.
            if (CurrentTank.Weapons.Count > 0)
            {
                myButtonStyle.fontSize = 20;

                if (GUI.Button(new Rect(0, 300, 100, 100), "Up Level"))
                {
                    CurrentTank.Weapons[0].WeaponLevel++;
                }
                if (GUI.Button(new Rect(100, 300, 100, 100), "DownLevel"))
                {
                    CurrentTank.Weapons[0].WeaponLevel--;
                }
                // The level is turned into text before formatting, so the numeric format has no
                // effect and the value is printed as it is.
                GUI.Label(new Rect(0, 510, 200, 30), string.Format("{0:0.} level", CurrentTank.Weapons[0].WeaponLevel.ToString()), myButtonStyle);
                if (GUI.Button(new Rect(200, 300, 100, 100), "Up Tank lvl"))
                {
                    CurrentTank.CurrentTankLevel++;
                }
                if (GUI.Button(new Rect(300, 300, 100, 100), "Down Tank lvl"))
                {
                    CurrentTank.CurrentTankLevel--;
                }
                GUI.Label(new Rect(200, 510, 200, 30), string.Format("{0:0.} tank level", CurrentTank.CurrentTankLevel.ToString()), myButtonStyle);

            }

            // These three buttons all use EnemyTeam[2], so the enemy team needs at least three
            // tanks.
            if (GUI.Button(new Rect(Screen.width-300, 300, 100, 100), "MoveLeft"))
            {
                EnemyTeam[2].Engine.GasTankVolume = 5000;
                EnemyTeam[2].Engine.DistanceToMove = 5000;
                EnemyTeam[2].MovingState = MovingState.MoveLeft;
            }

            if (GUI.Button(new Rect(Screen.width- 200, 300, 100, 100), "Stop"))
            {
                // Fuel and distance are set to zero before ForceStop. The AI component is then
                // activated again so it takes back control of the tank.
                EnemyTeam[2].Engine.GasTankVolume = 0;
                EnemyTeam[2].Engine.DistanceToMove = 0;
                EnemyTeam[2].ForceStop();
                EnemyTeam[2].GetComponent<AI>().Activate();
            }

            if (GUI.Button(new Rect(Screen.width - 100, 300, 100, 100), "MoveRight"))
            {
                EnemyTeam[2].Engine.GasTankVolume = 5000;
                EnemyTeam[2].Engine.DistanceToMove = 5000;
            }

            if (GUI.Button(new Rect(210, 40, 100, 100), "Wep -"))
            {
                // The index wraps around. With four common weapons, pressing Wep - at index 0
                // moves it to index 3.
                weaponTypeNumber--;
                if (weaponTypeNumber < 0)
                {
                    weaponTypeNumber = SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons.Count - 1;
                }
                // The weapon type at the index is looked up through CharacterManager, and the
                // weapon it returns is equipped on PlayerTank.
                WeaponGeneral weapon = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons[weaponTypeNumber].WeaponType);
                PlayerTank.ChangeWeapon(weapon);
            }

            if (GUI.Button(new Rect(210, 140, 100, 100), "Wep +"))
            {
                weaponTypeNumber++;
                if (weaponTypeNumber >= SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons.Count)
                {
                    weaponTypeNumber = 0;
                }
                WeaponGeneral weapon = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(SingletonMonoBehaviour<ContentManager>.Instance.AllCommonWeapons[weaponTypeNumber].WeaponType);
                PlayerTank.ChangeWeapon(weapon);
            }

            if (GUI.Button(new Rect(100, 400, 100, 100), "Win"))
            {
                // Win sets the health of every second-team tank to zero, and Lose does the same
                // for the first team.
                foreach (Tank tank in SecondTeamTanks)
                {
                    tank.ChangeForciblyHealthPoints(0);
                }
            }

            if (GUI.Button(new Rect(0, 400, 100, 100), "Lose"))
            {
                foreach (Tank tank in FirstTeamTanks)
                {
                    tank.ChangeForciblyHealthPoints(0);
                }
            }
        }

    }
}
