/*
 * One button of a radio group. Set gives it a number and a callback, and OnClick reports that
 * number. OnChange(selected) turns this button on only when the numbers match, then swaps its
 * sprite.
 */
using UnityEngine;

public class IxdaLixViewRadio : MonoBehaviour
{
    public delegate void OnChanged(int no);

    public Sprite onSprite;
    public Sprite offSprite;
    public SpriteRenderer spriteRenderer;

    private OnChanged onChanged;

    private int no;

    /// <summary>
    /// Starts true until the first OnChange; the sprite changes only through UpdateRadio.
    /// </summary>
    private bool isOn = true;

    public string sfxName;

    public void Set(int no, OnChanged onChanged)
    {
        this.no = no;
        this.onChanged = onChanged;
    }

    public void UpdateRadio()
    {

        if (isOn)
        {
            spriteRenderer.sprite = onSprite;
        }
        else
        {
            spriteRenderer.sprite = offSprite;
        }
    }

    public void OnClick()
    {
        // The sound plays only when sfxName is non-empty and this button is off, so clicking the
        // selected button again is silent.
        if (sfxName != string.Empty && !isOn)
        {
            SingletonMonoBehaviour<EasySoundManager>.Instance.PlaySfx(sfxName);
        }
        onChanged(no);
    }

    public void OnChange(int selectedNo)
    {
        if (no == selectedNo)
        {
            isOn = true;
        }
        else
        {
            isOn = false;
        }
        UpdateRadio();
    }
}
