// Stand-in for MonoMac.ObjCRuntime and MonoMac.CoreGraphics: selectors are the [Export] names
// of .NET methods, and a message is a call of the method that exports it.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MonoMac.Foundation;

namespace MonoMac.ObjCRuntime
{
	public class Selector
	{
		public Selector (string name) { Name = name; }
		public string Name { get; private set; }
	}

	internal static class Messaging
	{
		internal static MethodInfo Find (object target, string selector)
		{
			for (var type = target == null ? null : target.GetType (); type != null; type = type.BaseType) {
				var method = type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.GetCustomAttributes<ExportAttribute> ().Any (a => a.Selector == selector));
				if (method != null)
					return method;
			}
			return null;
		}

		/// <summary>Calls the method of target that exports selector; false when it has none.</summary>
		internal static bool Send (object target, string selector, params object [] args)
		{
			var method = Find (target, selector);
			if (method != null)
				Call (method, target, args);
			return method != null;
		}

		internal static object Call (MethodInfo method, object target, params object [] args)
		{
			try {
				return method.Invoke (target, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
		}
	}
}

namespace MonoMac.CoreGraphics
{
	public struct CGPoint
	{
		public float X, Y;
	}
}
