// Stand-in for RAIN (AI middleware): RAIN.Action - custom behaviour-tree actions; with no tree here the host calls Start, then Execute until not RUNNING.
using System;
using RAIN.Core;

namespace RAIN.Action {
    [AttributeUsage(AttributeTargets.Class)]
    public class RAINActionAttribute : Attribute { }

    public class RAINAction {
        public enum ActionResult { SUCCESS, RUNNING, FAILURE }

        public virtual void Start(AI ai) { }
        public virtual ActionResult Execute(AI ai) { return ActionResult.SUCCESS; }
    }
}
