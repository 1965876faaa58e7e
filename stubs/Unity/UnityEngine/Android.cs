// Stand-in of Unity's engine for this project: AndroidJavaClass/AndroidJavaObject, with a stand-in of the
// game's Android activity (device name and id, network check, toasts, and a billing service that never pays).
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Convert.ChangeType(Invoke(methodName, args), typeof(T)); }

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			throw new InvalidOperationException("AndroidJavaObject: no static field " + className + "." + fieldName);
		}

		object Invoke(string method, object[] args)
		{
			if (className != "com.unity3d.player.UnityPlayerActivity")
				throw new InvalidOperationException("AndroidJavaObject: no method " + className + "." + method);
			switch (method)
			{
				case "getProduct": return Environment.MachineName;
				case "getOnlyID": return MachineId();
				case "isNetConnected": return NetworkInterface.GetIsNetworkAvailable();
				case "showToast": Console.Out.WriteLine("[toast] " + Arg(args, 0)); return null;
				case "orderOnce":
				case "ReOrder": Order(method, Arg(args, 0)); return null;
			}
			throw new InvalidOperationException("AndroidJavaObject: no method " + className + "." + method);
		}

		static string Arg(object[] args, int i) { return args != null && args.Length > i ? Convert.ToString(args[i]) : ""; }

		/// A stable id of this machine and user.
		static string MachineId()
		{
			byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return Convert.ToHexString(h, 0, 8).ToLowerInvariant();
		}

		/// The billing service: prints the order and answers "fail" (unpaid) the way the SDK answers, a
		/// message "Result<payCode>" to the game's objects; nothing is ever paid.
		static void Order(string method, string payCode)
		{
			Console.Out.WriteLine("[billing] order " + payCode + " (" + method + "): unpaid");
			foreach (GameObject root in PlayerLoop.Roots())
				if (root && root.activeInHierarchy)
					root.BroadcastMessage("Result" + payCode, "fail", SendMessageOptions.DontRequireReceiver);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
