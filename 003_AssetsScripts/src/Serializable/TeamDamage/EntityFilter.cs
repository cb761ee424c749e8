/*
 * Decides whether an entity belongs to a selection by using explicit include and exclude lists and
 * team membership, and writes the filter to or reads it from a binary stream. Matches checks in a
 * fixed order: specificEntities first, then specificEntitiesNot, then any overlap between the
 * entity's defensive teams and teams. Serialize and DeSerialize must mirror each other: two entity
 * arrays, each written as a count followed by entity references, then a team count followed by
 * each team as an int.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;
using Assets.Scripts.Behaviours.Entities;
using UnityEngine;

namespace Assets.Scripts.Serializable.TeamDamage
{
    [Serializable]
    public class EntityFilter
    {
        [Tooltip("This entities will be selected. Overrides all other settings. Will be communicated over multiplayer using TNObject uid")]
        public Entity[] specificEntities = new Entity[0];
        [Tooltip("This entities will NOT be selected. Overrides all other settings. Will be communicated over multiplayer using TNObject uid")]
        public Entity[] specificEntitiesNot = new Entity[0];
        [Tooltip("Entities on this team will be selected")]
        public EntityTeam[] teams = new EntityTeam[0];

        /// <summary>
        /// Checks to see if a character belongs in the team list of this data
        /// </summary>
        /// <param name="entity">Entity to compare to</param>
        /// <returns></returns>
        public bool Matches(Entity entity)
        {
            // Specific characters are checked first
            if (specificEntities.Contains(entity))
                return true;
            // ... and then characters not wanted
            if (specificEntitiesNot.Contains(entity))
                return false;
            // then matching all teams
            if (entity.deffensiveTeams.Intersect(teams).Any())
                return true;
            // Reached when the entity is in neither list and shares no team, for example an
            // ENVIRONMENT entity when teams holds only PLAYER.
            return false;
        }

        public void Serialize(BinaryWriter writer)
        {
            SerializeEntityArray(writer, specificEntities);
            SerializeEntityArray(writer, specificEntitiesNot);
            writer.Write(teams.Length);
            // Teams are written as their int values, so reordering EntityTeam members changes what
            // earlier data decodes to.
            foreach (EntityTeam entityTeam in teams)
                writer.Write((int) entityTeam);
        }

        public static EntityFilter DeSerialize(BinaryReader reader)
        {
            EntityFilter entityFilter = new EntityFilter();
            entityFilter.specificEntities = DeSerializeEntityArray(reader);
            entityFilter.specificEntitiesNot = DeSerializeEntityArray(reader);
            List<EntityTeam> teams = new List<EntityTeam>();
            // Reads the count that Serialize wrote before the team ints; a count of zero yields an
            // empty array.
            int size = reader.ReadInt32();
            for(int i=0;i<size;i++)
                teams.Add((EntityTeam)reader.ReadInt32());
            entityFilter.teams = teams.ToArray();
            return entityFilter;
        }

        private static void SerializeEntityArray(BinaryWriter writer, Entity[] array)
        {
            writer.Write(array.Length);
            foreach (Entity entity in array)
                entity.SerializeReference(writer);
        }

        private static Entity[] DeSerializeEntityArray(BinaryReader reader)
        {
            List<Entity> array = new List<Entity>();
            int length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
                array.Add(Entity.DeSerializeReference(reader));
            return array.ToArray();
        }
    }
}
