/*
 * Tests core systems on the simulated engine: event delivery scoped to a context, the logger and
 * its observers, the game object pool, and delayed logic. Each test first calls Scene.New or
 * Engine.Reset, then builds its objects and calls Engine.Step before driving them. Time-dependent
 * checks advance the clock with Engine.Run.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Interaction;
using Assets.Scripts.Behaviours.Interaction.Logic;
using Assets.Scripts.Behaviours.Interaction.Triggers;
using Assets.Scripts.Behaviours.PauseGUI.Events;
using Assets.Scripts.Behaviours.Pools;
using Assets.Scripts.Behaviours.Pools.Types;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Utilities.Pool;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Keeps every line it is sent, in arrival order, so a test can check the count, the order,
        /// the message and the severity.
        /// </summary>
        private class Observer : LoggerObserver
        {
            public readonly List<Line> Lines = new List<Line>();

            public void UpdateLog(Line line)
            {
                Lines.Add(line);
            }
        }

        /// <summary>
        /// Builds a trigger on its own game object that listens for GamePaused, chosen by the
        /// type's full name and scoped to context. Each firing adds the context's name to fired, so
        /// the list shows which contexts received an event.
        /// </summary>
        private static EventTrigger MakeEventTrigger(Object context, List<string> fired)
        {
            EventTrigger trigger = new GameObject("Trigger " + context.name).AddComponent<EventTrigger>();
            trigger.selection = new EventSelector { eventName = typeof(GamePaused).FullName };
            trigger.context = context;
            trigger.unityActions.AddListener(cause => fired.Add(context.name));
            return trigger;
        }

        [Fact]
        public void EventReachesOnlyListenersOfItsContext()
        {
            Scene.New();
            GameObject horseA = new GameObject("A");
            GameObject horseB = new GameObject("B");
            List<string> fired = new List<string>();
            MakeEventTrigger(horseA, fired);
            MakeEventTrigger(horseB, fired);
            // The triggers are created before this step and the event is sent after it.
            Engine.Step();

            EventManager.Trigger(new GamePaused(), horseA);

            // Only A is expected, so the event sent with horseA as its context must not fire B's
            // trigger.
            Assert.Equal(new[] { "A" }, fired);
        }

        [Fact]
        public void LoggerLinesAndCaughtUnityLinesReachObserverOnce()
        {
            Engine.Reset();
            // The catcher routes Debug.Log output into the Logger, and the "> " prefix checked
            // below marks a caught Unity line.
            new GameObject("Catcher").AddComponent<UnityDebugCatcher>();
            Engine.Step();
            Observer observer = new Observer();
            Logger.AddObserver(observer);

            Logger.Warning("low stamina", false);
            Debug.Log("from unity");
            Logger.RemoveObserver(observer);

            // Exactly two lines, the warning and the caught Unity line, shows that each reached
            // the observer once and was not doubled.
            Assert.Equal(2, observer.Lines.Count);
            Assert.Equal("low stamina", observer.Lines[0].GetMessage());
            Assert.Equal(LogSeverity.WARNING, observer.Lines[0].GetSeverity());
            Assert.Equal("> from unity", observer.Lines[1].GetMessage());

            // An error line drawn shows a button per stack frame, its caller's first
            Logger.AddObserver(observer);
            // Re-adding the same observer appends to the same list, so this error becomes index 2.
            Logger.Error("out of mana");
            Logger.RemoveObserver(observer);
            observer.Lines[2].Draw();
            Assert.StartsWith("at tests/CoreTests.cs -- Line ", GUI.Drawn.Find(d => d.kind == "Button").text);
        }

        [Fact]
        public void PoolHandsOutTakesBackAndHandsOutAgain()
        {
            Engine.Reset();
            GameObject prefab = new GameObject("Spark");
            prefab.AddComponent<PoolableGameObject>();
            GameObjectPool pool = new GameObject("Spark Pool").AddComponent<GameObjectPool>();
            pool.prefab = prefab;
            // Pool size as set in the inspector
            typeof(ObjectPool<PoolableGameObject>).GetField("poolSize", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pool, 2);
            Engine.Step();

            GameObject first = pool.Load();
            GameObject second = pool.Load();
            // With a size of 2, the two loads give two distinct objects, both active.
            Assert.NotSame(first, second);
            Assert.True(first.activeSelf && second.activeSelf);

            second.SetActive(false);
            Engine.Run(1f);
            // Once second is deactivated and a second has passed, the pool takes it back, so this
            // load returns second reactivated while first stays out.
            GameObject third = pool.Load();

            Assert.Same(second, third);
            Assert.True(third.activeSelf);
            Assert.True(first.activeSelf);

            // An object loaded inactive is not taken back before its caller activates it
            Pool<PoolableGameObject> shots = new Pool<PoolableGameObject>(0.5f, true, "Shots");
            shots.AddObject(new GameObject("A").AddComponent<PoolableGameObject>());
            shots.AddObject(new GameObject("B").AddComponent<PoolableGameObject>());
            PoolableGameObject shot = shots.LoadInactiveObject(Vector3.zero, Vector3.zero);
            Engine.Run(1f);
            shots.ActivateObject(shot);
            PoolableGameObject other = shots.LoadActiveObject();
            other.Deactivate();
            Engine.Run(1f);
            // Shot is out and activated and other was deactivated and reclaimed, so the next load
            // must be other.
            Assert.Same(other, shots.LoadActiveObject());
        }

        [Fact]
        public void DelayLogicFiresAfterItsDelay()
        {
            Engine.Reset();
            DelayLogic delay = new GameObject("Delay").AddComponent<DelayLogic>();
            delay.time = 1f;
            delay.useSurrogateCoroutine = true;
            delay.events = new UnityEvent();
            int fired = 0;
            delay.events.AddListener(() => fired++);
            Engine.Step();

            delay.Trigger();
            Engine.Run(0.9f);
            // At 0.9 s the 1 s delay has not elapsed.
            Assert.Equal(0, fired);

            Engine.Run(0.2f);
            // The total is now 1.1 s, past the delay, and the events fired exactly once.
            Assert.Equal(1, fired);
        }
    }
}
