using UnityEngine;

public static class QuaternionExtensions
{
    public static Vector3 Clamp(this Quaternion quaternion, Vector3 unclampedDirection, Vector3 forward, float maxAngle)
    {
        if (unclampedDirection == Vector3.zero)
            return forward;
        
        if (Vector3.Angle(unclampedDirection, forward) > 90)
            forward *= -1;
        
        //not taking into account variations in Y axis for the clamping
        unclampedDirection = new Vector3(unclampedDirection.x, 0, unclampedDirection.z);
		
		//direction chosen by player is already within a possible range
        float angle = Vector3.Angle(forward, unclampedDirection);
		if (angle <= maxAngle)
            return unclampedDirection;

        //direction chosen is not possible, so we use the closest valid direction
        Vector3 cross = Vector3.Cross(forward, unclampedDirection);
        int side = cross.y < 0 ? -1 : 1;
        return Quaternion.Euler(0, maxAngle * side, 0) * forward;
    }
}
