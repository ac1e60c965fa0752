// Runs a test body in a fresh copy of the game, as a new start of the program would: the test
// assembly and the game's assemblies are loaded again into their own load context, so every static
// (singletons, cached mementos, events) starts empty.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

public static class Isolated
{
	class Context : AssemblyLoadContext
	{
		readonly AssemblyDependencyResolver resolver;

		public Context(string path) : base(true)
		{
			resolver = new AssemblyDependencyResolver(path);
		}

		protected override Assembly Load(AssemblyName name)
		{
			if (name.Name.StartsWith("xunit")) {
				return null;
			}
			string path = resolver.ResolveAssemblyToPath(name);
			return path == null ? null : LoadFromAssemblyPath(path);
		}
	}

	// body is a lambda of the test class; it runs on a new copy, with args passed as they are.
	public static void Run(Delegate body, params object[] args)
	{
		MethodInfo method = body.Method;
		string path = method.DeclaringType.Assembly.Location;
		Context context = new Context(path);
		try {
			Assembly copy = context.LoadFromAssemblyPath(path);
			MethodInfo copied = (MethodInfo)copy.ManifestModule.ResolveMethod(method.MetadataToken);
			object target = null;
			if (!copied.IsStatic) {
				FieldInfo single = copied.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				target = single != null ? single.GetValue(null) : Activator.CreateInstance(copied.DeclaringType);
			}
			try {
				copied.Invoke(target, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		} finally {
			context.Unload();
		}
	}
}
