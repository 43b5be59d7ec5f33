// Stand-in for the engine's animation and navigation: a plain replacement so the game's scripts run
// outside the engine. The Animator keeps parameters and the state the host puts it in, and takes
// look-at settings only from its scripts' OnAnimatorIK; the agent walks straight to its destination,
// with no mesh, and holds its object at its own position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Avatar : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public int nameHash;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private int stateHash;
        private bool inIK;
        public Avatar avatar;

        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        /// <summary>Puts the animator in the named state, as its controller would; a bare name is in "Base Layer".</summary>
        public void Play(string stateName)
        {
            stateHash = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
        }

        /// <summary>nameHash is the hash of the state's full path, as "Base Layer.Idle".</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { nameHash = stateHash };
        }

        // The frame's IK pass: the object's scripts get OnAnimatorIK(0), the one place look-at settings take.
        internal void AnimatorIK()
        {
            inIK = true;
            Messages.Send(new[] { gameObject }, "OnAnimatorIK", 0, SendMessageOptions.DontRequireReceiver);
            inIK = false;
        }

        private T Get<T>(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return Get<int>(name);
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public void SetLookAtPosition(Vector3 position)
        {
            if (inIK)
            {
                lookAtPosition = position;
            }
        }

        public void SetLookAtWeight(float weight)
        {
            if (inIK)
            {
                lookAtWeight = weight;
            }
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        private Vector3 target;
        private Vector3 position;
        private bool stopped;

        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }

        public Vector3 destination
        {
            get { return target; }
            set { SetDestination(value); }
        }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; }
        }

        public bool SetDestination(Vector3 position)
        {
            target = position;
            hasPath = true;
            return true;
        }

        /// <summary>Halts the agent; a new destination does not move it again until Resume.</summary>
        public void Stop()
        {
            stopped = true;
            velocity = Vector3.zero;
        }

        public void Resume()
        {
            stopped = false;
        }

        // An agent switched on starts afresh where its object stands.
        private void OnEnable()
        {
            position = transform.position;
        }

        private void OnDisable()
        {
            hasPath = stopped = false;
            velocity = Vector3.zero;
        }

        // The agent moves its own position and puts its object there, over any move made to the object.
        private void Update()
        {
            if (!hasPath || stopped)
            {
                transform.position = position;
                return;
            }
            Vector3 next = Vector3.MoveTowards(position, target, speed * Time.deltaTime);
            velocity = Time.deltaTime > 0f ? (next - position) / Time.deltaTime : Vector3.zero;
            transform.position = position = next;
            Vector3 heading = new Vector3(velocity.x, 0f, velocity.z);
            if (updateRotation && heading.sqrMagnitude > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(heading);
            }
            if (Vector3.Distance(next, target) <= Mathf.Max(stoppingDistance, 1e-4f))
            {
                hasPath = false;
                velocity = Vector3.zero;
            }
        }
    }
}
