using Assets.Scripts.Behaviours.AI;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Updates;
using RAIN.Action;
using RAIN.Core;
using RAIN.Representation;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;
using Motion = Assets.Scripts.Behaviours.CharacterUtils.Transformation.Motion;

namespace Assets.Scripts.RainActions
{
    [RAINAction]
    public class TackleAttack : RAINAction, Updatable
    {
        public Expression targetXpr;
        public Expression distanceVelocityXpr;
        public Expression angleSnapSpeedXpr;

        private AI _ai;

        private JumperAI jump;

        private bool canPredict;
        private float jumpVelocity;
        private float startDelay;

        private float angleSnapSpeed;
        private float lerpToAngle;
        private float currentAngle;

        public TackleAttack()
        {
        }

        public override void Start(AI ai)
        {
            this._ai = ai;
            // If the early returns below are taken, canPredict is not set here, and Execute jumps
            // without aiming.
            this.jump = ai.Body.GetComponent<JumperAI>();

            //Check to see if there's even a jump.
            if (jump == null)
            {
                Logger.Error("No JumperAI found on body");
                return;
            }

            Motion motion = jump.action.motion;

            if (motion == null)
            {
                Logger.Warning("No jump Motion found");
                return;
            }

            this.jumpVelocity    = this.distanceVelocityXpr.GetValue<float>(ai); //Set the distance velocity to the editor-set velocity.
            // This writes into the JumperAI's shared motion, so every jump that uses that motion
            // gets this multiplier.
            this.jump.action.motion.distance.multiplier = this.jumpVelocity;

            // The delay before the jump leaves the ground is added to the flight time when
            // predicting.
            this.startDelay      = motion.startDelay; //Use the actual motion start delay.
            this.canPredict      = true;
            this.angleSnapSpeed  = this.angleSnapSpeedXpr.GetValue<float>(ai);
        }

        public override ActionResult Execute(AI ai)
        {
            //If the ai can't predict, don't bother.
            if (!this.canPredict)
            {
                // Without prediction the jump is queued straight away, in the current facing.
                return Tackle();
            }

            GameObject targetObject         = this.targetXpr.GetValue<GameObject>(ai);
            if (targetObject == null)
                return Tackle();

            Transform target                = targetObject.transform;
            MotionPredictor targetPredctr   = target.GetComponent<MotionPredictor>();

            //Check if the target actually predicts or not.
            if (targetPredctr == null || !targetPredctr.PredictionsReady)
                return Tackle();

            // Turning only starts here. It then continues over later frames while the jump is
            // already queued.
            AimAtPrediction(targetPredctr, target);

            Tackle();                       //Actually perform the jump.
            // The motor is stopped at once after queuing the jump.
            this._ai.Motor.Stop();          //Need to do this, because the distance is set high, and would otherwise act up.

            return ActionResult.SUCCESS;
        }

        private void AimAtPrediction(MotionPredictor predictor, Transform target)
        {
            //Predict where the target will be once the jump dies out.
            float distance      = Vector3.Distance(target.position, _ai.Body.transform.position); //Get the distance of the target in regards to the origin.
            // Example: a distance of 10 at velocity 5 with delay 0.5 gives 2.5 seconds.
            // jumpVelocity must be nonzero.
            float timeTaken     = (distance / this.jumpVelocity) + this.startDelay; //The time needed for the jump to reach that far, plus the delay on the jump.

            // Example: an average move of (2, 0, 0) per second over 2.5 seconds puts the target 5
            // units further along x.
            Vector3 move        = predictor.AverageMovePerSecond * timeTaken;   //Set the total distance of the predicted distance moved in relation to the timeTaken.
            Vector3 where       = target.position + move;                       //And add it to the target's current position for the AI to face towards that.

            //Now that the where variable is where the ai should face towards, set some values.
            this.lerpToAngle   = GameMath.FlatAngleToPosition(_ai.Body.transform.position, where); //That's the angle we want to face towards.
            this.currentAngle  = _ai.Body.transform.eulerAngles.y;                                 //Current angle of the AI.

            // Update runs every frame until the facing is within 1 degree of lerpToAngle.
            FrameUpdateStarter.GetInstance().AddUpdatable(this);                                   //Start the update loop.
        }

        private ActionResult Tackle()
        {
            if (this.jump == null)
                return ActionResult.FAILURE;

            this.jump.EnqueueJump();

            return ActionResult.SUCCESS;
        }

        public void Update(UpdateEvent updateEvent)
        {
            //Create a numerical progression towards the target's angle because you can't set angles directly and it's easier to lerp to them.
            this.currentAngle = Mathf.LerpAngle(this.currentAngle, this.lerpToAngle, this.angleSnapSpeed * Time.deltaTime);

            // Only the yaw is replaced. Pitch and roll stay as they are.
            Vector3 bodyAngles = this._ai.Body.transform.eulerAngles; //The most assured way to set the angles is to nab the euler angles of the character's rotation.

            this._ai.Body.transform.eulerAngles = new Vector3(bodyAngles.x, this.currentAngle, bodyAngles.z); //Set the Euler angles of the character's rotation using the lerped angle as the y euler angle.

            //Check if the delta angle is covered.
            float covered = Mathf.DeltaAngle(this.currentAngle, this.lerpToAngle);
            // Updating stops within 1 degree on either side, so up to 1 degree of error can
            // remain.
            if (covered > -1 && covered < 1)
            {
                FrameUpdateStarter.GetInstance().RemoveUpdatable(this); //Stop updating.
            }
        }
    }
}
