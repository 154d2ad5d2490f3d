using UnityEngine;
using IntegrationUtils;

namespace VerletPhysics.Internal
{
    public class VerletBodyInternal
    {
        public int transformHashId { get; private set; }

        public float gravityScale = 1f;
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public float drag;
        public bool enabled = true;
        public bool isPositionFixed;
        public bool isRotationFixed;
        public float inertia = 1f;
        public Vector2 localCenterOfMass;
        public bool debug;

        private float lastDeltaTime;

        public Vector2 position = Vector2.zero;
        public float rotation;
        public Vector3 scale = Vector3.one;

        public Vector2 prevPosition;
        public float prevRotation;
        private Vector2 cumulativeForce;
        public Vector2 lastForce;
        private float cumulativeTorque;

        private bool transformChanged;
        private Matrix3x3 cachedTransformDirectionMatrix, cachedTransformPointMatrix;
        private Matrix3x3 cachedTransformDirectionMatrixInverse, cachedTransformPointMatrixInverse;

        public VerletBodyInternal()
        {
            SetTransformChanged();
        }

        public void SetTransformChanged()
        {
            transformChanged = true;
            transformHashId++;
            if(transformHashId >= int.MaxValue)
                transformHashId = 0;
        }

        private void CalculateMatrices()
        {
            cachedTransformDirectionMatrix = Matrix3x3Helpers.CreateTRS(Vector2.zero, rotation, scale);
            cachedTransformPointMatrix = Matrix3x3Helpers.CreateTRS(position, rotation, scale);
            cachedTransformDirectionMatrixInverse = cachedTransformDirectionMatrix.Invert();
            cachedTransformPointMatrixInverse = cachedTransformPointMatrix.Invert();
            transformChanged = false;
        }

        public float angularVelocity
        {
            get { 
                return lastDeltaTime == 0f ? 0f :
                    ((rotation - prevRotation) *
                    Mathf.Exp(-lastDeltaTime * angularDrag) *
                    (1f / lastDeltaTime)); }
            set { prevRotation =
                rotation - value * lastDeltaTime /
                Mathf.Exp(-lastDeltaTime * angularDrag); }
        }
        public Vector2 velocity
        {
            get { 
                return lastDeltaTime == 0f ? Vector2.zero :
                    ((position - prevPosition) *
                    Mathf.Exp(-lastDeltaTime * drag) *
                    (1f / lastDeltaTime)); }
            set { prevPosition =
                position - value * lastDeltaTime /
                Mathf.Exp(-lastDeltaTime * drag); }
        }
        
        public void AddTorque(float addTorque)
        {
            cumulativeTorque += addTorque;
        }

        public void AddForceAtPoint(Vector2 addForce, Vector2 atPoint)
        {
            cumulativeForce += addForce;
            cumulativeTorque += Cross2(atPoint - GetWorldCenterOfMass(), addForce);
        }

        public void AddForce(Vector2 addForce)
        {
            cumulativeForce += addForce;
        }

        public void ResetForce()
        {
            cumulativeForce = Vector3.zero;
            cumulativeTorque = 0f;
        }

        public void SetPosition(Vector2 pos)
        {
            position = pos;
            prevPosition = pos;
            SetTransformChanged();
        }

        public void SetRotation(float rot)
        {
            rotation = rot;
            prevRotation = rot;
            SetTransformChanged();
        }

        public Vector2 GetWorldCenterOfMass()
        {
            return TransformPoint(localCenterOfMass);
        }

        public void Integrate(float deltaTime)
        {
            Vector3 lastPosition = position;
            float lastRotation = rotation;

            Vector2 accelerationV = cumulativeForce / mass;
            float accelerationT = cumulativeTorque / inertia;

            if(!isPositionFixed)
            {
                Vector3 pos3 = position;
                Verlet.Integrate(
                    ref pos3,
                    prevPosition,
                    accelerationV,
                    deltaTime,
                    drag);
                position = pos3;
                SetTransformChanged();
            }

            if(!isRotationFixed)
            {
                float rot = rotation;
                Verlet.Integrate(
                    ref rot,
                    prevRotation,
                    accelerationT,
                    deltaTime,
                    angularDrag);
                rotation = rot;
            }

            position = new Vector3(position.x, position.y, 0f);

            lastForce = cumulativeForce;
            prevPosition = lastPosition;
            prevRotation = lastRotation;
            lastDeltaTime = deltaTime;
        }

        public Vector2 TransformDirection(Vector2 v)
        {
            if(transformChanged)
                CalculateMatrices();
            return cachedTransformDirectionMatrix * v;
        }

        public Vector2 InverseTransformDirection(Vector2 v)
        {
            if(transformChanged)
                CalculateMatrices();
            return cachedTransformDirectionMatrixInverse * v;
        }

        public Vector2 TransformPoint(Vector2 v)
        {
            if(transformChanged)
                CalculateMatrices();
            return cachedTransformPointMatrix * v;
        }

        public Vector2 InverseTransformPoint(Vector2 v)
        {
            if(transformChanged)
                CalculateMatrices();
            return cachedTransformPointMatrixInverse * v;
        }

        float Cross2(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }
    }

    public class VerletPhysicsSystemInternal
    {
        const int defaultSize = 64;

        public VerletBodyInternal[] rigidbodies = new VerletBodyInternal[defaultSize];
        public VerletBodyInternal[] rigidbodiesToUpdate = new VerletBodyInternal[defaultSize];
        public VerletJointInternal[] joints = new VerletJointInternal[defaultSize];
        public VerletJointInternal[] jointsToUpdate = new VerletJointInternal[defaultSize];

        private int rigidbodyCount, rigidbodiesToUpdateCount;
        private int jointCount, jointsToUpdateCount;

        float metersPerUnit = 1f;
        int jointIterationCount = 40;

        public VerletPhysicsSystemInternal()
        {
        }

        public void Prewarm(int steps)
        {
            for(int i = 0; i < steps; i++)
                Step(Time.fixedDeltaTime, true);
        }

        public void Step(float deltaTime, bool prewarm = false)
        {
            rigidbodiesToUpdateCount = 0;
            for(int i = 0; i < rigidbodyCount; i++)
            {
                if(prewarm || rigidbodies[i].enabled)
                {
                    rigidbodiesToUpdate[rigidbodiesToUpdateCount] = rigidbodies[i];
                    rigidbodiesToUpdateCount++;
                }
            }

            jointsToUpdateCount = 0;
            for(int i = 0; i < jointCount; i++)
            {
                if(prewarm || joints[i].enabled)
                {
                    jointsToUpdate[jointsToUpdateCount] = joints[i];
                    jointsToUpdateCount++;
                }
            }

            for(int i = 0; i < rigidbodiesToUpdateCount; i++)
            {
                if(rigidbodiesToUpdate[i].gravityScale > 0f)
                    rigidbodiesToUpdate[i].AddForce(
                        Vector3.down * 9.81f * rigidbodiesToUpdate[i].mass / metersPerUnit *
                        rigidbodiesToUpdate[i].gravityScale);
            }

            for(int i = 0; i < jointsToUpdateCount; i++)
                jointsToUpdate[i].CalculateJointForces(deltaTime);
            for(int i = 0; i < jointsToUpdateCount; i++)
                jointsToUpdate[i].ApplyJointForces();

            for(int i = 0; i < rigidbodiesToUpdateCount; i++)
                rigidbodiesToUpdate[i].Integrate(deltaTime);
            for(int i = 0; i < rigidbodiesToUpdateCount; i++)
                rigidbodiesToUpdate[i].ResetForce();

            for(int i = 0; i < jointIterationCount; i++)
            {
                for(int j = 0; j < jointsToUpdateCount; j++)
                    jointsToUpdate[j].CalculateRelaxationOffsets();

                for(int j = 0; j < jointsToUpdateCount; j++)
                    jointsToUpdate[j].ApplyOffsets();

                for(int j = 0; j < rigidbodiesToUpdateCount; j++)
                    rigidbodiesToUpdate[j].SetTransformChanged();
            }
        }

        public void AddObject(VerletBodyInternal obj)
        {
            for(int i = 0; i < rigidbodyCount; i++)
            {
                if(rigidbodies[i] == obj)
                    return;
            }

            if(rigidbodyCount >= rigidbodies.Length - 1)
            {
                VerletBodyInternal[] newRBs = new VerletBodyInternal[rigidbodies.Length*2];
                System.Array.Copy(rigidbodies, newRBs, rigidbodies.Length);
                rigidbodies = newRBs;
                rigidbodiesToUpdate = new VerletBodyInternal[rigidbodies.Length];
            }

            rigidbodies[rigidbodyCount] = obj;
            rigidbodyCount++;
        }

        public void RemoveObject(VerletBodyInternal obj)
        {
            for(int i = 0; i < rigidbodiesToUpdate.Length; i++)
            {
                if(rigidbodiesToUpdate[i] == obj)
                    rigidbodiesToUpdate[i] = null;
            }

            int zeroIndex = -1;
            for(int i = 0; i < rigidbodyCount; i++)
            {
                if(rigidbodies[i] == obj)
                {
                    zeroIndex = i;
                    break;
                }
            }

            if(zeroIndex < 0)
                return;

            for(int i = zeroIndex+1; i < rigidbodyCount; i++)
                rigidbodies[i-1] = rigidbodies[i];
            rigidbodyCount--;
        }

        public void AddJoint(VerletJointInternal obj)
        {
            for(int i = 0; i < jointCount; i++)
            {
                if(joints[i] == obj)
                    return;
            }

            if(jointCount >= joints.Length - 1)
            {
                VerletJointInternal[] newJoints = new VerletJointInternal[joints.Length*2];
                System.Array.Copy(joints, newJoints, joints.Length);
                joints = newJoints;
                jointsToUpdate = new VerletJointInternal[joints.Length];
            }

            joints[jointCount] = obj;
            jointCount++;
        }

        public void RemoveJoint(VerletJointInternal obj)
        {
            for(int i = 0; i < jointsToUpdate.Length; i++)
            {
                if(jointsToUpdate[i] == obj)
                    jointsToUpdate[i] = null;
            }

            int zeroIndex = -1;
            for(int i = 0; i < jointCount; i++)
            {
                if(joints[i] == obj)
                {
                    zeroIndex = i;
                    break;
                }
            }

            if(zeroIndex < 0)
                return;

            for(int i = zeroIndex+1; i < jointCount; i++)
                joints[i-1] = joints[i];
            jointCount--;
        }
    }
}
