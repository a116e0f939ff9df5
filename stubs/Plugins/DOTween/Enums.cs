// Replacement for DOTween: the ease, loop and rotate modes the game passes to its tweens.
namespace DG.Tweening
{
    public enum Ease
    {
        InQuad,
        OutQuad,
        OutQuart,
        OutCirc,
        OutBack,
        OutBounce
    }

    public enum LoopType
    {
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }
}
