/*
 * Names six entity sound groups, from alert and attack through being killed and running.
 */
namespace Assets.Scripts.Other.CharacterUtils.EntityAudio
{
    public enum EntityAudioGroupName
    {
        ALERT, ATTACK, HURT, RAGDOLL_FALL, KILLED, RUNNING
    }
}
