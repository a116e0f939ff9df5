// Stand-in for Photon's utility scripts: the gizmo shapes drawn by the game's GizmoTypeDrawer.
namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube,
    }
}
