// Stand-in for Unity's engine (UnityEngine.Debug), not the real engine.
// Debug prints nothing itself: every message goes to Application.RaiseLog, the host prints.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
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
        /// <summary>
        /// The context argument is ignored here; Unity uses it to highlight that object when the
        /// Console message is selected.
        /// </summary>
        public static void Log(object message, Object context) => Send(LogType.Log, message);
        public static void LogWarning(object message) => Send(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Send(LogType.Warning, message);
        public static void LogError(object message) => Send(LogType.Error, message);
        public static void LogError(object message, Object context) => Send(LogType.Error, message);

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
        /// <summary>
        /// Draws nothing here, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
