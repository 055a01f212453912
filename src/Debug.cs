/// <summary>
/// Shadows UnityEngine.Debug with empty methods of the same signatures, so code that writes
/// Debug.Log, LogWarning or LogError binds here and nothing is printed. C# checks types in the
/// global namespace before types imported by using directives, so files with using UnityEngine
/// still bind to this class.
/// </summary>
public static class Debug
{
	public static void Log(object message)
	{
	}
	
	public static void Log(object message, UnityEngine.Object context)
	{
	}
	
	public static void LogFormat(string format, params object[] args)
	{
	}
	
	public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
	{
	}
	
	public static void LogWarning(object message)
	{
	}
	
	public static void LogWarning(object message, UnityEngine.Object context)
	{
	}
	
	public static void LogWarningFormat(string format, params object[] args)
	{
	}
	
	public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
	{
	}
	
	public static void LogError(object message)
	{
	}
	
	public static void LogError(object message, UnityEngine.Object context)
	{
	}
	
	public static void LogErrorFormat(string format, params object[] args)
	{
	}
	
	public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
	{
	}
}
