/*
 * Shakes the object's transform around the pose it had when Shake was called, and StopShake puts
 * that pose back. Shake copies the public intensity and decay into private working values and sets
 * IsShake. Each frame, Update then offsets position and rotation at random while the working
 * intensity falls by the decay amount.
 */
using System;
using UnityEngine;
using DG.Tweening;
public class CameraShake : MonoBehaviour
{
    public float shake_intensity = 0.01f;
    private float m_shake_intensity = 0.01f;
    public float shake_decay;
    private float m_shake_decay;
    public bool IsShake = false;
    private Vector3 originPosition;
    private Quaternion originRotation;
    private Vector3 startPos;
    private Quaternion startRotation;
    void Update()
    {
        if (IsShake)
        {
            transform.position = originPosition + UnityEngine.Random.insideUnitSphere * m_shake_intensity;
            // Each quaternion component gets its own random offset of up to a fifth of the
            // intensity, and the result is assigned as built.
            transform.rotation = new Quaternion(
            originRotation.x + UnityEngine.Random.Range(-m_shake_intensity, m_shake_intensity) * .2f,
            originRotation.y + UnityEngine.Random.Range(-m_shake_intensity, m_shake_intensity) * .2f,
            originRotation.z + UnityEngine.Random.Range(-m_shake_intensity, m_shake_intensity) * .2f,
            originRotation.w + UnityEngine.Random.Range(-m_shake_intensity, m_shake_intensity) * .2f);
            // Decay is applied once per frame, so its speed depends on frame rate, and stops at
            // zero. Shaking continues until StopShake is called.
            m_shake_intensity = Mathf.Max(0, m_shake_intensity - m_shake_decay);
        }
    }
    public void Shake()
    {
        originPosition = transform.position;
        startPos = transform.position;
        originRotation = transform.rotation;
        startRotation = transform.rotation;
        // Copied so the public values stay as configured and every Shake restarts at full
        // intensity; with intensity 0.01 and decay 0.002 the offsets reach zero after five frames.
        m_shake_intensity = shake_intensity;
        m_shake_decay = shake_decay;
        IsShake = true;
    }
    public void StopShake()
    {
        IsShake = false;
        transform.position = startPos;
        transform.rotation = startRotation; 
    }
}
