// Replacement for DOTween: the options namespace the game imports; nothing in it is used.
namespace DG.Tweening.Plugins.Options
{
    internal struct NoOptions
    {
    }
}
