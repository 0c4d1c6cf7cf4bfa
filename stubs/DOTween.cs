// Stand-in for DG.Tweening: the project names the namespace and calls nothing in it.
namespace DG.Tweening
{
}
