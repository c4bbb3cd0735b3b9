using UnityEngine;

public static class Rigidbody2DExtension
{
  /// <summary>
  /// Apply a force to a Rigidbody2D that simulates explosion effects. 
  /// </summary>
  public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
  {
    Vector3 distDir = body.transform.position - explosionPosition;
    // Force falls linearly to zero at the radius: full force at the centre, half at half the
    // radius, none beyond. A body exactly at the centre gets no push.
    float wearoff = Mathf.Max(0, 1 - (distDir.magnitude / explosionRadius));
    body.AddForce(distDir.normalized * explosionForce * wearoff, ForceMode2D.Impulse);
  }

  /// <summary>
  /// Apply a force to a Rigidbody2D that simulates explosion effects. 
  /// </summary>
  public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier)
  {
    Vector3 distDir = body.transform.position - explosionPosition;
    float wearoff = Mathf.Max(0, 1 - (distDir.magnitude / explosionRadius));
    var baseForce = distDir.normalized * explosionForce * wearoff;

    // The uplift ignores distance and applies even outside the radius. With modifier 1 and radius
    // 4 it is 0.75 of explosionForce, straight up.
    float upliftWearoff = 1 - upliftModifier / explosionRadius;
    Vector3 upliftForce = Vector2.up * explosionForce * upliftWearoff;

    body.AddForce(upliftForce + baseForce, ForceMode2D.Impulse);
  }
}
