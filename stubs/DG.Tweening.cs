// Stand-in for the tween library's namespace: three scripts import it and call nothing from it.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
