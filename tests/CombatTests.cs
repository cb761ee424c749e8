using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using Xunit;

namespace Tests {
    public class CombatTests {

        private class Recorder : EventListener<Damaged>, EventListener<Killed>, EventListener<Healed> {
            public readonly List<GameEvent> events = new List<GameEvent>();
            public void HandleEvent(Damaged evt) { events.Add(evt); }
            public void HandleEvent(Killed evt) { events.Add(evt); }
            public void HandleEvent(Healed evt) { events.Add(evt); }
            public int Health { get { var d = events.OfType<Damaged>().LastOrDefault(); return d == null ? -1 : d.ResultHealth; } }
        }

        static void Scene() {
            UnityEngine.Engine.Reset();
            new GameObject("Events").AddComponent<EventManager>();
        }

        static Recorder Listen(Entity entity) {
            var rec = new Recorder();
            EventManager.RegisterListener<Damaged>(rec, entity);
            EventManager.RegisterListener<Killed>(rec, entity);
            EventManager.RegisterListener<Healed>(rec, entity);
            return rec;
        }

        // An entity as the inspector leaves it: serialized arrays empty, events present
        static Entity MakeEntity(GameObject go, int health, params EntityTeam[] teams) {
            var entity = go.AddComponent<Entity>();
            entity.maxHealth = health;
            entity.deffensiveTeams = teams;
            entity.damageFilter = new DamageTypeFilter { selectedTypes = new DamageType[0] };
            entity.events = new EntityEvents { damagedEvents = new EntityEvent(), killedEvents = new EntityEvent() };
            entity.SetToMaxHealth();
            return entity;
        }

        static DamageType Type(string name, params DamageType[] subTypes) {
            var t = ScriptableObject.CreateInstance<DamageType>();
            t.name = name;
            t.subTypes = subTypes;
            return t;
        }

        static StrikeInfo Strike(int damage, DamageType type, params EntityTeam[] teams) {
            return new StrikeInfo(null, new EntityFilter { teams = teams }, damage, Vector3.zero, Vector3.forward, type);
        }

        [Fact]
        public void HitBoxStrikesDamageMatchingTeamThenInvincibleHealCappedAndKill() {
            Scene();
            var enemy = new GameObject("Enemy");
            var entity = MakeEntity(enemy, 10, EntityTeam.AI_ENEMY);
            var fire = Type("Fire");
            entity.damageFilter.selectedTypes = new[] { fire };   // ALLOW_ALL_BUT_SELECTED
            var hitBox = new GameObject("HitBox");
            hitBox.transform.parent = enemy.transform;
            hitBox.AddComponent<SphereCollider>();
            var box = hitBox.AddComponent<EntityHitBox>();
            var rec = Listen(entity);
            var unityDamaged = new List<StrikeInfo>();
            var unityKilled = new List<StrikeInfo>();
            entity.events.damagedEvents.AddListener(unityDamaged.Add);
            entity.events.killedEvents.AddListener(unityKilled.Add);
            UnityEngine.Engine.Step();

            box.Strike(Strike(3, null, EntityTeam.PLAYER));            // wrong team
            Assert.Empty(rec.events);
            var hit = Strike(3, null, EntityTeam.AI_ENEMY);
            box.Strike(hit);
            Assert.Equal(7, rec.Health);
            Assert.Same(hit, unityDamaged.Single());
            box.Strike(Strike(3, null, EntityTeam.AI_ENEMY));          // still invincible
            Assert.Single(rec.events);

            UnityEngine.Engine.Run(.6f);
            box.Strike(Strike(3, fire, EntityTeam.AI_ENEMY));          // filtered type
            Assert.Single(rec.events);
            box.Strike(Strike(4, Type("Ice"), EntityTeam.AI_ENEMY));
            Assert.Equal(3, rec.Health);

            entity.Heal(20);
            var healed = rec.events.OfType<Healed>().Single();
            Assert.Equal(7, healed.Amount);
            Assert.Equal(10, healed.ResultHealth);

            UnityEngine.Engine.Run(.6f);
            entity.DirectDamage(Strike(10, null));
            Assert.Equal(0, rec.Health);
            Assert.IsType<Killed>(rec.events.Last());
            Assert.Single(unityKilled);
        }

        [Fact]
        public void DamageTypeFilterModesSubTypesAndInvincibleFlags() {
            Scene();
            var entity = MakeEntity(new GameObject("Golem"), 100);
            entity.invincibilityAfterStruck = 0f;
            var fire = Type("Fire");
            entity.damageFilter.mode = FilterMode.ONLY_ALLOW_SELECTED;
            entity.damageFilter.selectedTypes = new[] { Type("Elemental", fire) };
            entity.damageFilter.defaultTypeMatches = false;
            var rec = Listen(entity);
            UnityEngine.Engine.Step();

            entity.DirectDamage(Strike(5, null));
            entity.DirectDamage(Strike(5, Type("Slash")));
            Assert.Empty(rec.events);
            entity.DirectDamage(Strike(5, fire));                     // a sub type of the selected one
            Assert.Equal(95, rec.Health);

            UnityEngine.Engine.Step();
            entity.invincible = true;
            entity.DirectDamage(Strike(5, fire));
            Assert.Single(rec.events);
            entity.constantHealth = true;                              // event without loss
            entity.DirectDamage(Strike(5, fire));
            Assert.Equal(2, rec.events.Count);
            Assert.Equal(95, rec.Health);

            entity.invincible = entity.constantHealth = false;
            entity.damageFilter.defaultTypeMatches = true;
            entity.KillSelf();
            Assert.IsType<Killed>(rec.events.Last());
        }
    }
}
