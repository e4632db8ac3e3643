// Stand-in for UnityEngine.SocialPlatforms.Impl.Achievement.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Achievement : IAchievement
    {
        public Achievement() { }

        public Achievement(string id, double percentCompleted)
        {
            this.id = id;
            this.percentCompleted = percentCompleted;
        }

        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get; private set; }

        public void ReportProgress(Action<bool> callback)
        {
            lastReportedDate = DateTime.Now;
            Social.ReportProgress(id, percentCompleted, callback);
        }
    }
}
