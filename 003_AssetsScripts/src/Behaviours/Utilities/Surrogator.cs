/*
 * Keeps GameObjects under one scene component until each one's own check says it is finished, then
 * hands each back through its Done callback. GiveSurrogate reparents the target here, and Update
 * polls every DoneCheck once per frame.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities
{
    [MonoDoc("Useful for when an effect must live on after its manager has been destroyed or disabled.")]
    public class Surrogator : MonoBehaviour
    {
        // ReSharper disable MemberCanBePrivate.Global
        public static Surrogator Instance { get; private set; }

        private List<SurrogateTuple> surrogates;

        private void Start()
        {
            // A newer Surrogator makes the previous Instance call Done on everything it still
            // holds before taking over the static reference.
            if(Instance)
            {
                Instance.FinishAll();
            }

            surrogates = new List<SurrogateTuple>();
            Instance = this;
        }

        private void Update()
        {
            for(int i=0; i<surrogates.Count; i++)
            {
                SurrogateTuple tuple = surrogates[i];

                if(tuple.DoneCheck())
                {
                    // Removing shifts later entries down one place, so i is stepped back to
                    // revisit the entry that moved into this slot; Done runs after removal, so the
                    // tuple is already gone from the list when its callback sees it.
                    surrogates.Remove(tuple);
                    i--;
                    tuple.Done(tuple);
                }
            } 
        }

        public void GiveSurrogate(SurrogateTuple tuple)
        {
            surrogates.Add(tuple);

            tuple.Target.transform.parent = this.transform;
        }

        public void RemoveSurrogate(SurrogateTuple tuple)
        {
            surrogates.Remove(tuple);
        }

        public void FinishAll()
        {
            foreach(SurrogateTuple tuple in surrogates)
            {
                tuple.Done(tuple);
            }

            surrogates.Clear();
        }
    }

    public class SurrogateTuple
    {
        public GameObject Target { get; set; }
        public Func<bool> DoneCheck { get; set; }
        public Action<SurrogateTuple> Done { get; set; }
    }
}
