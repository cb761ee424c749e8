/*
 * Lists every type in the assembly that holds Entity which is or derives from GameEvent, including
 * the abstract GameEvent itself, and keeps their full names in a cached array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Entities;
using UnityEngine;

namespace Assets.Scripts.Other.Application.Event
{
    public static class EventUtilities
    {
        /// <summary>
        /// Return all the game event types that can be found in the assembly
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<Type> implementationsCache;
        public static IEnumerable<Type> GetImplementations()
        {
            if (implementationsCache == null)
            {
                // The stored value is the deferred LINQ query, so each enumeration runs GetTypes
                // again; GetImplementationNames materialises it once.
                implementationsCache = from aType in typeof (Entity).Assembly.GetTypes()
                    where typeof (GameEvent).IsAssignableFrom(aType)
                    select aType;
            }

            return implementationsCache;
        }

        private static string[] implementationNamesCache;
        public static string[] GetImplementationNames()
        {
            if (implementationNamesCache == null)
            {
                implementationNamesCache = GetImplementations().Select(s => s.FullName).ToArray();
            }

            return implementationNamesCache;
        }
    }

    public abstract class GameEvent
    {
        public GameEvent(GameObject cause)
        {
            Cause = cause;
        }

        /// <summary>
        /// Events built with this constructor have a null Cause.
        /// </summary>
        public GameEvent()
        {
            
        }

        public GameObject Cause { get; private set; }
    }
}
