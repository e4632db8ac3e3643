/*
 * List cell for one weapon. Init stores the weapon, sets the name text and icon and allows
 * clicking, and clicks are forwarded to ClickCallback with the cell itself. On retina, Awake
 * doubles the button collider size and the scale or position of the listed objects, once per
 * instance. The WeaponNameText setter also snaps the cell to x = 0 and sets CanClick again.
 * WeaponScroll assigns ListIndex.
 */
using System;
using UnityEngine;

public class WeaponCell : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh weaponName;
    [SerializeField]
    private GUILayouter internallayouter;

    [SerializeField]
    private tk2dUIItem chooseButton;

    [SerializeField]
    private tk2dSprite iconSprite;

    [SerializeField]
    private GameObject[] scaleOnRetina;
    [SerializeField]
    private GameObject[] scalePositionOnRetina;

    private WeaponGeneral currentWeapon;
    private BoxCollider cachedButtonCollider;

    private bool canClick;

    private string weaponNameText;

    private float multiplier;

    public Action<WeaponCell> ClickCallback { get; set; }
    public bool CanClick { get { return canClick; } set { canClick = value; } }

    public WeaponGeneral CurrentWeapon { get { return currentWeapon; } set { currentWeapon = value; } }

    public string WeaponNameText
    {
        get { return weaponNameText; }
        set
        {
            weaponNameText = value;
            weaponName.text = value;
            // Keeps y and z and resets only x to 0.
            transform.localPosition = new Vector3(0f, transform.localPosition.y, transform.localPosition.z);
            CanClick = true;
        }
    }

    public tk2dUIItem ChooseButton { get { return chooseButton; } }
    public BoxCollider CachedButtonCollider
    {
        get
        {
            if (cachedButtonCollider == null)
            {
                cachedButtonCollider = ChooseButton.GetComponent<BoxCollider>();
            }

            return cachedButtonCollider;
        }
    }

    public int ListIndex { get; set; }

    private void Awake()
    {
        // The multiplier is 2 on retina and 1 otherwise. For example, a 100x40 collider becomes
        // 200x80.
        multiplier = tk2dSystem.IsRetina ? 2 : 1;

        CachedButtonCollider.size *= multiplier;

        foreach (var retina in scaleOnRetina)
        {
            retina.transform.localScale *= multiplier;
        }

        foreach (var retina in scalePositionOnRetina)
        {
            retina.transform.localPosition *= multiplier;
        }
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a disabled cell does not react to clicks.
        chooseButton.OnClick += ChooseButton_OnClick;
    }

    private void OnDisable()
    {
        chooseButton.OnClick -= ChooseButton_OnClick;
    }

    public void Init(WeaponGeneral weapon)
    {
        currentWeapon = weapon;

        weaponName.text = weapon.WeaponName;

        CanClick = true;

        iconSprite.SetSprite(weapon.IconSpriteName);
    }

    private void ChooseButton_OnClick()
    {
        // When no callback is assigned, the click is dropped.
        if (ClickCallback != null)
        {
            ClickCallback(this);
        }
    }
}
