// Stand-in for the Unity engine: legacy Animation (states by name), AnimationClip, AnimationState, Animator
// (current state name) and AnimatorStateInfo. Nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        AnimationClip()
        {
        }

        // Seconds; blank clips are 0 long.
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
    }

    // A state asked for by name exists from then on (the clips live in the art, which is not here).
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states)
                {
                    if (s.name == name)
                    {
                        return s;
                    }
                }
                AnimationState state = new AnimationState();
                state.name = name;
                states.Add(state);
                return state;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            this[newName].clip = clip;
        }

        public bool Play()
        {
            return true;
        }

        public bool Play(string animation)
        {
            this[animation].time = 0f;
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            return states.GetEnumerator();
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }

    // The current state is the one last played (none after Rebind); triggers change nothing.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        [NonSerialized]
        string stateName = "";

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.stateName = stateName;
            return info;
        }

        public void Play(string stateName)
        {
            this.stateName = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
        }

        public void Rebind()
        {
            stateName = "";
        }

        public void SetTrigger(string name)
        {
        }
    }
}
