// Stand-in for UnityEngine.Networking (Unity engine): SynchronizedTime imports the namespace, so it must exist; nothing in it is used.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
