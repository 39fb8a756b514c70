// Host helper: keeps the frames of a scene on the wall clock, as a Unity player's frames follow
// real time. The stand-in's frame loop runs as fast as it can, so a scene whose game waits on the
// services (HTTP to the server stand-in) adds this component: a reply then lands within the frames
// of the seconds a player would wait, and input given at a time sees what the services answered by
// then. It only waits; it changes nothing in the game.
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host.Content
{
    [DefaultExecutionOrder(int.MaxValue)]
    public sealed class RealTimeFrames : MonoBehaviour
    {
        private Stopwatch m_Clock;
        private float m_StartTime;

        private void Awake()
        {
            m_Clock = Stopwatch.StartNew();
            m_StartTime = Time.unscaledTime;
        }

        private void LateUpdate()
        {
            double due = Time.unscaledTime - m_StartTime;
            double ahead = due - m_Clock.Elapsed.TotalSeconds;
            if (ahead > 0.0005)
                Thread.Sleep(System.TimeSpan.FromSeconds(ahead));
        }
    }
}
