using UnityEngine;
using System.Collections.Generic;

// knockback, knockbackDuration, inflictor and attacker need to be set by the
// caller.
public class SplashDamage
{
    public int damage = 1; // default so that we don't end up with an invalid DamageInfo
    public Vector3 origin = Vector3.zero;
    public float radius = 1.0f;
    public float knockback;
    public float knockbackDuration;
    public GameObject inflictor;
    public GameObject attacker;
    public GameObject ignore;
    public bool attenuate = true;

    // NOTE: not perfect, but good enough
    public static Collider[] FindCollidersInCircle(Vector3 center, float radius)
    {
        Object[] objects = Object.FindObjectsOfType( typeof( Collider ) );
        List<Collider> colliders = new List<Collider>();
        foreach( Object obj in objects )
        {
            Collider col = obj as Collider;
            if( !col )
                continue;

            Vector3 delta = (col.transform.position - center);
            delta.y = 0.0f;

            // Use the collider's bounds so that colliders whose origin lies
            // outside the circle but whose extents reach into it still count.
            float colliderRadiusSq = col.bounds.extents.sqrMagnitude;
            Debug.Log( "Collider " + col.gameObject.name + " sqr radius = " + colliderRadiusSq );
            if( delta.magnitude > radius + Mathf.Sqrt( colliderRadiusSq ) )
                continue;

            colliders.Add( col );
        }

        return colliders.ToArray();
    }

    // Tests sphere at origin using current radius, dealing damage to colliders with
    // health components.
    public bool Apply()
    {
        Collider[] cols = Physics.OverlapSphere( origin, radius );
        int count = 0;
        foreach( Collider c in cols )
        {
            if( c.gameObject == inflictor )
                continue;

            if( c.gameObject == ignore )
                continue;

            if( ApplyToCollider( c ) )
                ++count;
        }

        return count > 0;
    }

    // NOTE: dist not necesarily distance between c and origin; see ApplyToCollider.
    bool DealDamage( Collider c, Vector3 hitPos, Vector3 hitNormal, Vector3 hitDir, float dist )
    {
        float attenuation = 1.0f;
        if( attenuate )
        {
            attenuation -= Mathf.Min( 1.0f, dist / radius );
            if( attenuation > 0.75f )
                attenuation = 1.0f;
            else if( attenuation < 0.25f )
                attenuation = 0.25f;
        }

        DamageInfo dmgInfo = new DamageInfo();
        dmgInfo.pos = hitPos;
        dmgInfo.normal = hitNormal;
        dmgInfo.dir = hitDir;
        dmgInfo.damage = (int)( attenuation * damage );
        dmgInfo.knockback = attenuation * ( knockback * hitDir );
        dmgInfo.knockback.y += attenuation * 10.0f; // ARGH HEURISTICS!!!
        dmgInfo.knockbackDuration = attenuation * knockbackDuration;
        dmgInfo.inflictor = inflictor;
        dmgInfo.attacker = attacker;

        return dmgInfo.Apply( c.gameObject );
    }

    bool ApplyToCollider( Collider c )
    {
        Vector3 colliderCenter = c.bounds.center;
        Vector3 hitDir = colliderCenter - origin; // ray from center of circle to collider's bounds
        float dist = hitDir.magnitude;
        if( dist > 0 )
            hitDir = hitDir / dist; // normalize only if needed

        Ray hitRay = new Ray( origin, hitDir );
        RaycastHit hitInfo;

        // We can't always use the distance determined by c.Raycast to
        // compute the damage attenuation because the collider can lie
        // on the bounding circle (Example: the splash begins when
        // the computed bounds just touches the terrain. The origin is
        // exactly on the ground in this situation).
        if( !c.Raycast( hitRay, out hitInfo, dist ) )
            return DealDamage( c, origin, Vector3.up, hitDir, dist );

        return DealDamage( c, hitInfo.point, hitInfo.normal, hitDir, dist );
    }
}
