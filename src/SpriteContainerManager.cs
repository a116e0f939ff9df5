using UnityEngine;

/// <summary>
/// Sprite container manager.
/// </summary>
public class SpriteContainerManager : SingletonMonoBehaviour<SpriteContainerManager>
{

    /// <summary>
    /// The attribute.
    /// </summary>
    public SpriteContainerController attribute;

    /// <summary>
    /// The card back1.
    /// </summary>
    public SpriteContainerController cardBack1;
    /// <summary>
    /// The card back2.
    /// </summary>
    public SpriteContainerController cardBack2;
    /// <summary>
    /// The card back3.
    /// </summary>
    public SpriteContainerController cardBack3;
    /// <summary>
    /// The card back4.
    /// </summary>
    public SpriteContainerController cardBack4;
    /// <summary>
    /// The card back5.
    /// </summary>
    public SpriteContainerController cardBack5;
    /// <summary>
    /// The card back6.
    /// </summary>
    public SpriteContainerController cardBack6;
    /// <summary>
    /// The card back7.
    /// </summary>
    public SpriteContainerController cardBack7;
    /// <summary>
    /// The card count.
    /// </summary>
    public SpriteContainerController cardCount;
    /// <summary>
    /// The card minus count.
    /// </summary>
    public SpriteContainerController cardMinusCount;
    /// <summary>
    /// The card frame1.
    /// </summary>
    public SpriteContainerController cardFrame1;
    /// <summary>
    /// The card frame2.
    /// </summary>
    public SpriteContainerController cardFrame2;
    /// <summary>
    /// The card frame3.
    /// </summary>
    public SpriteContainerController cardFrame3;
    /// <summary>
    /// The card frame4.
    /// </summary>
    public SpriteContainerController cardFrame4;
    /// <summary>
    /// The card frame5.
    /// </summary>
    public SpriteContainerController cardFrame5;
    /// <summary>
    /// The genre back.
    /// </summary>
    public SpriteContainerController genreBack;
    /// <summary>
    /// The icon back.
    /// </summary>
    public SpriteContainerController iconBack;
    /// <summary>
    /// The icon frame.
    /// </summary>
    public SpriteContainerController iconFrame;
    /// <summary>
    /// The icon rare1.
    /// </summary>
    public SpriteContainerController iconRare1;
    /// <summary>
    /// The icon rare2.
    /// </summary>
    public SpriteContainerController iconRare2;
    /// <summary>
    /// The icon rare3.
    /// </summary>
    public SpriteContainerController iconRare3;
    /// <summary>
    /// The icon rare4.
    /// </summary>
    public SpriteContainerController iconRare4;
    /// <summary>
    /// The result mack.
    /// </summary>
    public SpriteContainerController resultMack;
    /// <summary>
    /// The selection no.
    /// </summary>
    public SpriteContainerController selectionNo;
    /// <summary>
    /// The other.
    /// </summary>
    public SpriteContainerController other;
    /// <summary>
    /// The loading.
    /// </summary>
    public SpriteContainerController loading;
    /// <summary>
    /// The chain no.
    /// </summary>
    public SpriteContainerController chainNo;
    /// <summary>
    /// The gacha rare.
    /// </summary>
    public SpriteContainerController gachaRare;

    /// <summary>
    /// The all.
    /// </summary>
    public CommonAssetContainer all;
    /// <summary>
    /// The effect.
    /// </summary>
    public CommonAssetContainer effect;

    /// <summary>
    /// The other contain.
    /// </summary>
    public Object[] otherContain;
}
