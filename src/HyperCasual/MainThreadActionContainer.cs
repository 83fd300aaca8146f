using System;
using System.Collections.Generic;
using Dralavel;

namespace HyperCasual
{
    /// <summary>
    /// Runs actions queued from any thread in the next Update on the main thread. Create it on the
    /// main thread first (CreateInstance); it is kept across scene loads.
    /// </summary>
    public class MainThreadActionContainer : SingletonMonoBehaviour<MainThreadActionContainer>
    {
        private readonly List<Action> actions = new List<Action>();

        protected override void AwakeValidly()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void AddActionOnUpdate(Action action)
        {
            lock (actions)
            {
                actions.Add(action);
            }
        }

        private void Update()
        {
            Action[] queued;
            lock (actions)
            {
                queued = actions.ToArray();
                actions.Clear();
            }
            foreach (var action in queued)
            {
                action();
            }
        }
    }
}
