// Stand-in for Unity's engine (UnityEngine.Debug), not the real engine.
// Debug prints nothing itself: every message goes to Application.RaiseLog, the host prints.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>The stand-in runs as a development build.</summary>
        public static bool isDebugBuild => true;

        /// <summary>Set by the host; the editor's developer console does not exist here.</summary>
        public static bool developerConsoleVisible { get; set; }

        private static string Text(object message)
        {
            if (message == null) return "Null";
            if (message is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return message.ToString();
        }

        private static string Trace(LogType type)
        {
            // Stack traces only for the messages that usually carry one (errors, asserts).
            if (type == LogType.Log || type == LogType.Warning) return "";
            return new System.Diagnostics.StackTrace(2, false).ToString();
        }

        private static void Send(LogType type, object message)
        {
            Application.RaiseLog(Text(message), Trace(type), type);
        }

        public static void Log(object message) => Send(LogType.Log, message);
        public static void Log(object message, Object context) => Send(LogType.Log, message);
        public static void LogWarning(object message) => Send(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Send(LogType.Warning, message);
        public static void LogError(object message) => Send(LogType.Error, message);
        public static void LogError(object message, Object context) => Send(LogType.Error, message);

        public static void LogFormat(string format, params object[] args)
            => Send(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args));

        public static void LogFormat(Object context, string format, params object[] args)
            => Send(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args));

        public static void LogWarningFormat(string format, params object[] args)
            => Send(LogType.Warning, string.Format(CultureInfo.InvariantCulture, format, args));

        public static void LogWarningFormat(Object context, string format, params object[] args)
            => Send(LogType.Warning, string.Format(CultureInfo.InvariantCulture, format, args));

        public static void LogErrorFormat(string format, params object[] args)
            => Send(LogType.Error, string.Format(CultureInfo.InvariantCulture, format, args));

        public static void LogErrorFormat(Object context, string format, params object[] args)
            => Send(LogType.Error, string.Format(CultureInfo.InvariantCulture, format, args));

        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
            {
                Send(LogType.Exception, "Null");
                return;
            }
            string condition = exception.GetType().Name + ": " + exception.Message;
            Application.RaiseLog(condition, exception.StackTrace ?? "", LogType.Exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition) Send(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Send(LogType.Assert, message);
        }

        public static void Assert(bool condition, object message, Object context)
        {
            if (!condition) Send(LogType.Assert, message);
        }

        public static void Assert(bool condition, Object context)
        {
            if (!condition) Send(LogType.Assert, "Assertion failed");
        }

        public static void AssertFormat(bool condition, string format, params object[] args)
        {
            if (!condition) Send(LogType.Assert, string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>Scene-view debug line: nothing to draw in the stand-in.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

        /// <summary>Scene-view debug ray: nothing to draw in the stand-in.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

        /// <summary>Pauses the editor; the stand-in has no editor.</summary>
        public static void Break() { }
    }
}
