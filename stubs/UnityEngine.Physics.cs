// A plain stand-in for the Unity engine's physics, written for this project; not the real engine.
// Spheres meet axis-aligned boxes only, and rays hit boxes only.
using System.Collections.Generic;

namespace UnityEngine;

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic;
    public bool useGravity = true;
    public float mass = 1;

    // A force over one physics step.
    public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
}

public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;
}

public class BoxCollider : Collider
{
    public Vector3 size = Vector3.one;
    public Vector3 center;
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
    public Vector3 center;
}

public struct ContactPoint
{
    public Vector3 point;
    public Vector3 normal;
}

public class Collision
{
    internal Collision(Collider other, ContactPoint contact)
    {
        collider = other;
        contacts = new[] { contact };
    }

    public Collider collider { get; }
    public ContactPoint[] contacts { get; }
    public GameObject gameObject => collider.gameObject;
    public Transform transform => collider.transform;
}

public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

public struct RaycastHit
{
    public Vector3 point;
    public Vector3 normal;
    public float distance;
    public Collider collider;
    public Transform transform => collider?.transform;
}

public static class LayerMask
{
    /// <summary>
    /// Only the name Default is known, as layer 0; every other name adds no bit. Unity sets the bit
    /// of each named layer defined in the project.
    /// </summary>
    public static int GetMask(params string[] layerNames) => System.Array.IndexOf(layerNames, "Default") >= 0 ? 1 : 0;
}

public static class Physics
{
    internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

    // The nearest entry into an enabled solid box on the mask; a box holding the origin is skipped.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
    {
        // The default mask of -1 also takes boxes on the Ignore Raycast layer, and trigger boxes
        // are always passed over. Unity's default mask leaves that layer out, and its default
        // query setting lets rays hit triggers.
        hitInfo = default;
        hitInfo.distance = maxDistance;
        foreach (BoxCollider box in Host.Active<BoxCollider>())
        {
            if (!box.enabled || box.isTrigger || (layerMask & (1 << box.gameObject.layer)) == 0)
                continue;
            Bounds(box, out Vector3 centre, out Vector3 half);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float offset = At(ray.origin, i) - At(centre, i), direction = At(ray.direction, i), extent = At(half, i);
                float near = (-extent - offset) / direction, far = (extent - offset) / direction;
                if (direction == 0)
                    (near, far) = Mathf.Abs(offset) > extent ? (1, 0) : (enter, exit);
                else if (near > far)
                    (near, far) = (far, near);
                if (near > enter)
                    (enter, axis) = (near, i);
                exit = Mathf.Min(exit, far);
            }
            if (enter <= exit && enter >= 0 && enter <= hitInfo.distance)
            {
                hitInfo.point = ray.origin + ray.direction * enter;
                hitInfo.normal = With(Vector3.zero, axis, At(ray.direction, axis) > 0 ? -1 : 1);
                hitInfo.distance = enter;
                hitInfo.collider = box;
            }
        }
        return hitInfo.collider != null;
    }

    // Gravity and velocity, then sphere-box contacts: Enter on the first step, Stay on the next.
    internal static void Step(float deltaTime)
    {
        foreach (Rigidbody body in Host.Active<Rigidbody>())
        {
            if (body.isKinematic)
                continue;
            if (body.useGravity)
                body.velocity += new Vector3(0, -9.81f, 0) * deltaTime;
            body.transform.position += body.velocity * deltaTime;
        }
        List<BoxCollider> boxes = Host.Active<BoxCollider>();
        HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        foreach (SphereCollider sphere in Host.Active<SphereCollider>())
        {
            Rigidbody body = sphere.GetComponent<Rigidbody>();
            foreach (BoxCollider box in boxes)
            {
                // The Rigidbody must sit on the sphere's own object. Unity also counts a body on a
                // parent object, and sends these messages when only the box side has a body.
                if (body == null || !Usable(sphere) || !Usable(box) || box.gameObject == sphere.gameObject || (body.isKinematic && !box.isTrigger)
                    || !Touch(sphere, box, body, out ContactPoint contact))
                    continue;
                // Only Enter and Stay are ever sent. A pair that stops touching just drops out of
                // contacts, with no OnCollisionExit or OnTriggerExit as Unity sends.
                string message = (box.isTrigger ? "OnTrigger" : "OnCollision") + (contacts.Contains((sphere, box)) ? "Stay" : "Enter");
                touching.Add((sphere, box));
                Messages.Send(sphere.gameObject, message, box.isTrigger ? box : new Collision(box, contact));
                contact.normal = -contact.normal;
                Messages.Send(box.gameObject, message, box.isTrigger ? sphere : new Collision(sphere, contact));
            }
        }
        contacts = touching;
    }

    // Within 0.001 of touching counts, so a resting ball keeps its contact. A sphere in a solid box
    // is put on the face of least penetration and loses its velocity into the box.
    private static bool Touch(SphereCollider sphere, BoxCollider box, Rigidbody body, out ContactPoint contact)
    {
        contact = default;
        Vector3 scale = sphere.transform.lossyScale, offset = Vector3.Scale(sphere.center, scale);
        Vector3 position = sphere.transform.position + offset;
        float radius = sphere.radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
        Bounds(box, out Vector3 centre, out Vector3 half);
        Vector3 gap = position - centre;
        Vector3 outside = new Vector3(Mathf.Max(Mathf.Abs(gap.x) - half.x, 0), Mathf.Max(Mathf.Abs(gap.y) - half.y, 0),
            Mathf.Max(Mathf.Abs(gap.z) - half.z, 0));
        if (outside.magnitude > radius + 0.001f)
            return false;
        int axis = 0;
        for (int i = 1; i < 3; i++)
        {
            if (At(half, i) - Mathf.Abs(At(gap, i)) < At(half, axis) - Mathf.Abs(At(gap, axis)))
                axis = i;
        }
        contact.normal = With(Vector3.zero, axis, At(gap, axis) >= 0 ? 1 : -1);
        if (!box.isTrigger && outside.magnitude < radius)
        {
            position = With(position, axis, At(centre, axis) + At(contact.normal, axis) * (At(half, axis) + radius));
            sphere.transform.position = position - offset;
            // Only the velocity into the face is removed, with no bounce and no friction along the
            // face. Unity's default physics material applies friction.
            float into = Vector3.Dot(body.velocity, contact.normal);
            if (into < 0)
                body.velocity -= contact.normal * into;
        }
        contact.point = position - contact.normal * radius;
        return true;
    }

    private static void Bounds(BoxCollider box, out Vector3 centre, out Vector3 half)
    {
        Vector3 scale = box.transform.lossyScale;
        centre = box.transform.position + Vector3.Scale(box.center, scale);
        half = Vector3.Scale(box.size, scale) / 2;
    }

    private static bool Usable(Collider collider) => !collider.destroyed && collider.enabled && collider.gameObject.activeInHierarchy;

    private static float At(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    private static Vector3 With(Vector3 v, int axis, float value) => new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
}
