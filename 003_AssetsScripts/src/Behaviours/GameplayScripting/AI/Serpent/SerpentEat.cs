/*
 * Stages a scripted death. The first LevelBoundHit event spawns a serpent beside this object, and
 * the serpent chases and eats the collider's object. Start registers for the event and creates the
 * instance inactive under the miscellaneous parent. HandleEvent places the serpent, writes its
 * mode and target into its AI working memory, sets the motor speed, triggers the Open animation
 * and scales the orbit camera. Update polls that memory for an "eaten" flag, then runs a sequence
 * that plays a sound, hides the player's skinned meshes and deals lethal damage.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Environment;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Serializable.TeamDamage;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Behaviours.Entities;
using RAIN.Memory;
using Assets.Scripts.Other.RainMotors;
using Assets.Scripts.Behaviours.GameAudio;
using RAIN.Core;

namespace Assets.Scripts.Behaviours.GameplayScripting.AI.Serpent
{
    public class SerpentEat : MonoBehaviour, EventListener<LevelBoundHit>
    {
        public float distanceBehind;
        public GameObject serpentPrefab;
        public float speed;
        public float cameraDistanceMultiplier;
        public float cameraDistanceSpeedMultipler;

        public float hideTime = 0.4f;
        public float killTime = 2.5f;

        public AudioClip eatClip;
        public AudioGroupName clipGroup;
        public AProps clipSettings;

        public DamageType damageType;

        bool spawned;
        bool eaten;
        GameObject instance;
        RAINMemory memory;
        GameObject player;

        void Start()
        {
            EventManager.RegisterListener<LevelBoundHit>(this);
            instance = serpentPrefab.CreateInstance();
            instance.SetActive(false);
            instance.transform.parent = GlobalParent.GetMiscellaneousParent();
        }
        public void HandleEvent(LevelBoundHit evt)
        {
            // Only the first LevelBoundHit spawns the serpent; later hits are ignored for the life
            // of this component.
            if (spawned) return;
            spawned = true;
            player = evt.Collider.gameObject;
            instance.SetActive(true);
            Vector3 dir = transform.forward;
            // Zeroing y keeps the offset horizontal, but the vector is not renormalised. For
            // example, a forward direction pitched 60 degrees has a horizontal length of 0.5,
            // which halves the offset.
            dir.y = 0;
            instance.transform.position = transform.position + dir * distanceBehind;
            var rig = instance.GetComponentInChildren<AIRig>();
            memory = rig.AI.WorkingMemory;
            // Mode and target go into the AI's working memory, and Update later reads the "eaten"
            // item from the same memory.
            memory.SetItem<string>("mode", "EAT_PLAYER");
            memory.SetItem<GameObject>("eat_target", player);
            // The cast throws InvalidCastException if the rig's motor is not a SerpentMotor.
            var motor = (SerpentMotor)rig.AI.Motor;
            motor.moveSpeed = speed;
            var animator = instance.GetComponentInChildren<Animator>();
            animator.SetTrigger("Open");
            var camOrbit = UnityEngine.Camera.main.GetComponent<CameraOrbit>();
            // The values are multiplied rather than assigned, so the change compounds on the
            // camera's current values and is not undone in this script.
            camOrbit.targetDistance *= cameraDistanceMultiplier;
            camOrbit.antiCollideSpeed *= cameraDistanceSpeedMultipler;
        }

        void Update()
        {
            // memory stays null until HandleEvent runs, so polling starts only after the spawn.
            // The eaten flag makes the sequence start once.
            if (memory != null && !eaten)
            {
                if (memory.GetItem<bool>("eaten"))
                {
                    eaten = true;
                    StartCoroutine(EatenSequence());
                }
            }
        }

        IEnumerator EatenSequence()
        {
            Application.GlobalRequirements.Instance.AudioManager.PlayClip2D(eatClip, clipGroup, clipSettings);
            var entity = player.GetComponentInChildren<Entity>();
            var model = entity.baseObject;
            // With the defaults, the meshes hide 0.4 s after the eaten flag is seen and damage
            // lands at 2.9 s.
            yield return new WaitForSeconds(hideTime);
            model.GetComponentsInChildren<SkinnedMeshRenderer>().ForEach(m => m.enabled = false);
            yield return new WaitForSeconds(killTime);
            EntityFilter filter = new EntityFilter();
            filter.teams = new EntityTeam[] { EntityTeam.PLAYER };
            // int.MaxValue damage, filtered to the PLAYER team and struck downward at the player's
            // position.
            StrikeInfo strike = new StrikeInfo(this.gameObject, filter, int.MaxValue, player.transform.position, Vector3.down, damageType);
            entity.DirectDamage(strike);
        }
    }
}
