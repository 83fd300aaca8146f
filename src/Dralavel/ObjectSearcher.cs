/*
 * Static wrappers over Unity physics queries: overlap tests that return every collider found, and
 * casts that report whether anything was hit or return the first hit's Transform. A Form value
 * chooses the shape; sphere shapes reuse halfExtents.x as the radius, and every box is
 * axis-aligned.
 */
using UnityEngine;

namespace Dralavel
{
    public static class ObjectSearcher 
    {
        public enum Form
        {
            Sphere,
            Box,
            Point //未実装
        }

        /// <summary>
        /// Sphere uses only halfExtents.x as its radius. Box uses all three half sizes with no
        /// rotation. Point matches neither case and returns null, so callers must handle null as
        /// well as an empty array.
        /// </summary>
        public static Collider[] GetObject(Form form, Vector3 center, Vector3 halfExtents, int layerMask)
        {
            switch(form)
            {
                case Form.Sphere:
                    return OverlapSphere(center, halfExtents.x, layerMask);
                case Form.Box:
                    return OverlapBox(center, halfExtents, layerMask);
            }
            return null;
        }

        private static Collider[] OverlapSphere(Vector3 center, float radius, int layerMask)
        {
            return Physics.OverlapSphere(center, radius, layerMask);
        }

        private static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, int layerMask)
        {
            return Physics.OverlapBox(center, halfExtents, Quaternion.identity, layerMask);
        }

        /// <summary>
        /// A plain ray test: true when any collider on layerMask lies within distance along
        /// direction.
        /// </summary>
        public static bool HasObject(Vector3 center, Vector3 direction, float distance, int layerMask)
        {
            return Physics.Raycast(center, direction, distance, layerMask);
        }

        /// <summary>
        /// Sphere sweeps a sphere of radius halfExtents.x along the ray; Box and Point both take
        /// the default branch, a thin raycast that ignores halfExtents. Returns the hit collider's
        /// Transform, or null when nothing on layerMask is within distance.
        /// </summary>
        public static Transform RaycastHit(Form form, Vector3 origin, Vector3 halfExtents, Vector3 direction, float distance, int layerMask)
        {
            Ray ray = new Ray(origin, direction);
            RaycastHit hit;
            switch(form)
            {
                case Form.Sphere:
                    if(Physics.SphereCast(ray, halfExtents.x, out hit, distance, layerMask))
                    {
                        return hit.collider.transform;
                    }
                    break;
                default:
                    if(Physics.Raycast(ray, out hit, distance, layerMask))
                    {
                        return hit.collider.transform;
                    }
                    break;
            }
            return null;
        }

        public static bool HasObjectInBox(Vector3 origin, Vector3 halfExtents, Vector3 direction, float distance, int layerMask)
        {
            // Sweeps an axis-aligned box and reports only whether something was hit, not what.
            return Physics.BoxCast(origin, halfExtents, direction, Quaternion.identity, distance, layerMask);
        }
    }
}
