/*
 * Static steering behaviours for 2D agents. Each returns a force, most often a desired velocity
 * minus the current velocity direction * speed. Pursuit and Evade predict where a moving target
 * will be and then Seek or Flee that point. Wander keeps its random offset in a caller-held ref
 * value between calls. AvoidCollision and RunAwayFromBorder flee a nearby point with a strength
 * that falls off with the square of the distance, scaled by Values.Instance.AIAvoidCollisionForce.
 * RunAwayFromBorder treats the map as the square from 0 to Values.Instance.AreaSize.
 */
using UnityEngine;

public class Steering : MonoBehaviour
{

    /// <summary>
    /// Example: position (0,0), target (3,4), speed 2, direction (1,0): desired (1.2,1.6), force
    /// (-0.8,1.6).
    /// </summary>
    public static Vector2 Seek(Vector2 direction, Vector2 target, Vector2 position, float speed)
    {
        Vector2 D = target - position;
        // Unity's Normalize turns a near-zero vector into zero, so a target at the agent's own
        // position gives -direction * speed, a braking force.
        D.Normalize();
        D *= speed;
        Vector2 F = (D - direction * speed);
        return F;
    }
    public static Vector2 SeekTheCenterOfTheMap(Vector2 direction, Vector2 position, float speed)
    {
        // Seeks the world origin.
        Vector2 D = Vector2.zero - position;
        D.Normalize();
        D *= speed;
        return (D - direction * speed);
    }
    public static Vector2 Flee(Vector2 direction, Vector2 target, Vector2 position, float speed)
    {
        Vector2 D = position - target;
        D.Normalize();
        D *= speed;
        Vector2 F = (D - direction * speed);
        return F;
    }
    /// <summary>
    /// A zero displacement picks a fresh random point in a circle of radius AICircleRadius; any
    /// other value is rotated by a random angle. The force is the displacement added to direction *
    /// AICircleDistance.
    /// </summary>
    public static Vector2 Wander(Vector2 direction, Vector2 position, float speed, float AICircleDistance, float AICircleRadius, float AngleChange, ref Vector2 displacement)
    {
        if (displacement == Vector2.zero)
        {
            displacement = Random.insideUnitCircle;
            displacement = displacement * AICircleRadius;
        }
        else
        {
            // The angle in degrees is uniform in [-AngleChange/2, AngleChange/2], e.g. -15 to 15
            // for 30.
            displacement = Rotate(displacement, Random.Range(0.0f, 1.0f) * AngleChange - AngleChange * .5f);
        }
        Vector2 D = direction;
        D = D * AICircleDistance;
        Vector2 AIForce = D + displacement;
        return AIForce;
    }
    public static Vector2 Pursuit(Vector2 direction, Vector2 target, Vector2 position, float mySpeed, float targetSpeed, Vector2 targetDirection)
    {
        // The local Time hides UnityEngine.Time, hence the full name. Example: distance 10,
        // mySpeed 5, deltaTime 0.02 give 0.04, and a target moving at 5 along (1,0) is led by
        // 0.004.
        float Time = Vector2.Distance(target, position) / mySpeed * UnityEngine.Time.deltaTime;
        Vector2 LeadTarget = target + targetDirection * targetSpeed * UnityEngine.Time.deltaTime * Time;
        return Seek(direction, LeadTarget, position, mySpeed);
    }
    /// <summary>
    /// Same prediction as Pursuit, but the last two parameters come in the opposite order.
    /// </summary>
    public static Vector2 Evade(Vector2 direction, Vector2 target, Vector2 position, float speed, Vector2 targetDirection, float targetSpeed)
    {
        float Time = Vector2.Distance(target, position) / speed * UnityEngine.Time.deltaTime;
        Vector2 LeadTarget = target + targetDirection * targetSpeed * UnityEngine.Time.deltaTime * Time;
        return Flee(direction, LeadTarget, position, speed);
    }
    public static Vector2 AvoidCollision(Collider2D obstacle, Vector2 direction, float speed, Vector2 position)
    {
        Vector2 desired = Vector2.zero;
        if (obstacle != null)
        {
            // The 2D position is used with z = 0, and the z of the result is dropped on
            // assignment.
            Vector2 closestPoint = obstacle.bounds.ClosestPoint(position);
            desired = Steering.Flee(direction, closestPoint, position, speed);
            // Inside the bounds the closest point is the position itself; a zero distance divides
            // nothing.
            if (closestPoint != position)
                desired /= (closestPoint - position).sqrMagnitude;
            // Example: a closest point 2 units away divides the flee force by 4 before this scale.
            desired *= Values.Instance.AIAvoidCollisionForce;
        }
        return desired;
    }

    /// <summary>
    /// Keeps the length and points the vector at an angle in radians, e.g. (0,2) with 0 becomes
    /// (2,0).
    /// </summary>
    public static Vector2 SetAngle(Vector2 vec, float value)
    {
        float len = vec.magnitude;
        vec.x = Mathf.Cos(value) * len;
        vec.y = Mathf.Sin(value) * len;
        return vec;
    }

    public static Vector2 RunAwayFromBorder(Vector2 direction, Vector2 position, float speed)
    {
        Vector2 desired = Vector2.zero;
        // True when the agent is within 1 unit of any edge of the square.
        if (position.x + 1 > Values.Instance.AreaSize || position.x - 1 < 0 || position.y + 1 > Values.Instance.AreaSize || position.y - 1 < 0)
        {
            // Puts a virtual obstacle 1 unit beyond the agent on each axis that is near an edge;
            // at a corner both axes move, so the squared distance below is 2 instead of 1.
            Vector2 closestPoint = position;
            if (position.x + 1 > Values.Instance.AreaSize)
                closestPoint.x++;
            else if (position.x - 1 < 0)
                closestPoint.x--;

            if (position.y + 1 > Values.Instance.AreaSize)
                closestPoint.y++;
            else if (position.y - 1 < 0)
                closestPoint.y--;

            desired = Steering.Flee(direction, closestPoint, position, speed);
            desired /= (closestPoint - position).sqrMagnitude;
            desired *= Values.Instance.AIAvoidCollisionForce;
        }
        return desired;
    }

    /// <summary>
    /// Rotates counter-clockwise by degrees, e.g. (1,0) by 90 gives (0,1).
    /// </summary>
    private static Vector2 Rotate(Vector2 rotationVector, float degrees)
    {
        float sinAngle = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cosAngle = Mathf.Cos(degrees * Mathf.Deg2Rad);
        float tx = rotationVector.x;
        float ty = rotationVector.y;
        rotationVector.x = cosAngle * tx - sinAngle * ty;
        rotationVector.y = sinAngle * tx + cosAngle * ty;
        return rotationVector;
    }
}
