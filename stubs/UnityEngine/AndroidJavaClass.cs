// Stand-in for Unity's UnityEngine.AndroidJavaClass (the Java bridge): there is no Android here, so the calls do
// nothing and return the default value.
namespace UnityEngine
{
	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className) {
		}

		public void CallStatic(string method, params object[] args) {
		}

		public T CallStatic<T>(string method, params object[] args) {
			return default(T);
		}
	}
}
