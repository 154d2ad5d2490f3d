using UnityEngine;

namespace VerletPhysics.Internal
{
    public class VerletSliderJointInternal : VerletJointInternal
    {
        public float min;
        public float max;
        public MinMaxMode minMaxMode;
        public bool useSpring;
        public float springTargetPos;
        public float springForce = 10f;
        public bool useMotor;
        public float motorTargetSpeed;
        public float motorForce;
        public float damping;
        public float minMaxFadeDist = 1f;

        private float sliderPos;

        protected override Vector2 GetJointForce(float deltaTime)
        {
            sliderPos = GetSliderPosition();

            float springComp = 0f;
            if(useSpring)
            {
                float springExt = GetTargetPos() - sliderPos;
                springComp = -springExt * springForce;
            }

            float motorComp = 0f;
            if(useMotor)
            {
                float error = motorTargetSpeed - GetSpeedAlongSliderDir();
                motorComp = -error * motorForce;
                if(Mathf.Sign(error) != Mathf.Sign(motorTargetSpeed))
                    motorComp = 0f;
                if(Mathf.Approximately(sliderPos, this.max) && motorTargetSpeed > 0f)
                    motorComp = 0f;
                if(Mathf.Approximately(sliderPos, this.min) && motorTargetSpeed < 0f)
                    motorComp = 0f;
            }

            float forceMag =
                springComp +
                motorComp;

            Vector3 force =
                GetSliderDir() * forceMag *
                Mathf.Exp(Mathf.Abs(GetSpeedAlongSliderDir()) * -deltaTime * damping);
            return force;
        }

        public override void CalculateRelaxationOffsets()
        {
            Vector2 worldConnected = worldConnectedAnchor;
            Vector2 localConnected = thisBody.InverseTransformPoint(worldConnected);
            Vector2 o = localConnected - anchor;

            switch(minMaxMode)
            {
                case MinMaxMode.Constrain:
                    o.x = 0f;
                    o.y = Mathf.Clamp(o.y, this.min, this.max);
                    break;
                case MinMaxMode.FreeOutside:
                    float distFromLimits =
                        Mathf.Max(Mathf.Max(0f, o.y - this.max),
                        Mathf.Max(0f, -(o.y - this.min)));
                    o.x = Mathf.Sign(o.x) * Mathf.Min(
                        distFromLimits * minMaxFadeDist,
                        Mathf.Abs(o.x));
                    break;
                case MinMaxMode.Infinite:
                    o.x = 0f;
                    break;
            }

            Vector2 constrainedWorld = thisBody.TransformPoint(o);
            Vector2 ofs = -(constrainedWorld - worldConnected);
            this.AddOffsetsEqually(ofs);
        }

        private float GetTargetPos()
        {
            return Mathf.Clamp(springTargetPos, this.min, this.max);
        }

        internal Vector3 GetTargetPoint()
        {
            return GetSliderDir() * GetTargetPos();
        }

        private Vector3 GetSliderDir()
        {
            if(thisBody != null)
                return thisBody.TransformDirection(Vector3.up);
            else
                return Vector3.up;
        }

        public float GetSliderNormalizedPosition()
        {
            return Mathf.InverseLerp(this.min, this.max, GetSliderPosition());
        }

        public float GetSliderPosition()
        {
            Vector2 localConnected = thisBody.InverseTransformPoint(worldConnectedAnchor);
            Vector2 l = localConnected - anchor;
            return l.y;
        }

        public float GetSpeedAlongSliderDir()
        {
            return Vector3.Dot(connectedBody.velocity, GetSliderDir());
        }

        public enum MinMaxMode
        {
            Infinite,
            Constrain,
            FreeOutside,
        }
    }

    public class VerletSpringJointInternal : VerletJointInternal
    {
        public float targetDistance;
        public float springForce = 10f;
        public float springDamper = 1f;

        private float lastSpringExt;

        protected override Vector2 GetJointForce(float deltaTime)
        {
            Vector3 anchorToConnected = worldConnectedAnchor - worldAnchor;
            float distance = anchorToConnected.magnitude;
            float springComp = (targetDistance - distance) * springForce;
            float damping = (lastSpringExt - distance) / deltaTime * springDamper;
            lastSpringExt = distance;
            if (distance == 0f) return Vector2.zero;

            return (anchorToConnected / distance) * -Mathf.Min(0f, springComp + damping);
        }
    }
}
