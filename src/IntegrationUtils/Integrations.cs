using UnityEngine;

namespace IntegrationUtils
{
    public class Verlet
    {
        public static void Integrate(
            ref Vector3 position, Vector3 prevPosition,
            Vector3 acceleration, float dt, float drag)
        {
            position += (position - prevPosition) * Mathf.Exp(-dt * drag) + acceleration * dt * dt;
        }

        public static void Integrate(
            ref float position, float prevPosition,
            float acceleration, float dt, float drag)
        {
            position += (position - prevPosition) * Mathf.Exp(-dt * drag) + acceleration * dt * dt;
        }
    }

    public class Euler
    {
        public static void Integrate(
            ref float position, ref float velocity,
            float acceleration, float dt, float drag)
        {
            velocity = (velocity + acceleration * dt) * Mathf.Exp(-dt * drag);
            position += velocity * dt;
        }
        
        public static void Integrate(
            ref Vector3 position, ref Vector3 velocity,
            Vector3 acceleration, float dt, float drag)
        {
            velocity = (velocity + acceleration * dt) * Mathf.Exp(-dt * drag);
            position += velocity * dt;
        }
    }

    public class RK4
    {
        private class Derivative
        {
            public Vector3 positionDerivative, velocityDerivative;
        }

        public static void Integrate(
            ref Vector3 position, ref Vector3 velocity,
            Vector3 acceleration, float dt)
        {
            Derivative a = evaluate(position, velocity, acceleration, 0.0f, new Derivative());
            Derivative b = evaluate(position, velocity, acceleration, dt*0.5f, a);
            Derivative c = evaluate(position, velocity, acceleration, dt*0.5f, b);
            Derivative d = evaluate(position, velocity, acceleration, dt, c);

            Vector3 dxdt = 1.0f/6.0f * (a.positionDerivative + 2.0f*(b.positionDerivative + c.positionDerivative) + d.positionDerivative);
            Vector3 dvdt = 1.0f/6.0f * (a.velocityDerivative + 2.0f*(b.velocityDerivative + c.velocityDerivative) + d.velocityDerivative);

            position = position + dxdt * dt;
            velocity = velocity + dvdt * dt;
        }

        static Derivative evaluate(
            Vector3 position, Vector3 velocity,
            Vector3 acceleration, float dt, Derivative derivative)
        {
            position = position + derivative.positionDerivative * dt;
            velocity = velocity + derivative.velocityDerivative * dt;

            return new Derivative{
                positionDerivative = velocity,
                velocityDerivative = acceleration};
        }
    }
}
