// Stand-in for the Unity engine's physics (stubs/UnityEngine). Placeholder until the physics part lands.
namespace UnityEngine
{
	public static class Physics
	{
		public static void Simulate(float step)
		{
		}
	}
}
