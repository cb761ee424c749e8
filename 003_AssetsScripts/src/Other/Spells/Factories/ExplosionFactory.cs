/*
 * Builds a fixed pool of explosion objects from the prefab whose color is closest to the given
 * color, and plays one at a position on request. Each pooled object gets an ExploderController set
 * up with the scale and light choice. Explode hands the pool a position and an upward direction,
 * and Destroy removes the controllers and then tears down the pool.
 */
using System;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Other.Colors;
using Assets.Scripts.Other.Colors.ClosestColor;
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Factories
{
    public class ExplosionFactory
    {
        private Pool<ExploderController> explosionControllers;
        
        public ExplosionFactory(ExplosionFactoryData data, Color color, float scale, int poolSize, bool useLight)
        {
            var selector = new ClosestColorSelector(data.prefabs);
            GameObject explosionPrefab = selector.GetPrefabForColor(color);

            explosionControllers = new Pool<ExploderController>(data.poolUpdateInterval, true, "Explosion Factory");

            for (int i = 0; i < poolSize; i++) {
                GameObject newObject = MonoBehaviour.Instantiate(explosionPrefab) as GameObject;
                // A failed instantiate stops construction with an exception that names the prefab.
                if (newObject == null) {
                    throw new NullReferenceException("Unable to instantiate " + explosionPrefab);
                }
                var newController = newObject.AddComponent<ExploderController>();
                newController.Constructor(scale, useLight);
                explosionControllers.AddObject(newController);
            }
        }

        public void Explode(Vector3 position)
        {
            explosionControllers.LoadActiveObject(position, Vector3.up);
        }

        public void Destroy()
        {
            foreach (var controller in explosionControllers) {
                MonoBehaviour.Destroy(controller);
            }

            explosionControllers.Destroy();
        }
    }
}
