// Stand-in for UnityEngine.AsyncOperation: coroutines wait on isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;

        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            isDone = true;
            Action<AsyncOperation> handler = m_Completed;
            m_Completed = null;
            if (handler != null) handler(this);
        }
    }
}
