using UnityEngine;

/// <summary>
/// Moves the battle camera: it follows the middle of both fighters, or the one shown, and shakes
/// for a moment on demand.
/// </summary>
public class CameraFxHandle : SingletonMono<CameraFxHandle>
{
    public Transform cameraTrans;

    Transform _p1;
    Transform _p2;
    Transform _focus;
    float _shakeTime;
    float _shakeAmount;

    public void SetP(Transform p1, Transform p2)
    {
        _p1 = p1;
        _p2 = p2;
        _focus = null;
    }

    public void ShowP1()
    {
        _focus = _p1;
    }

    public void ShowP2()
    {
        _focus = _p2;
    }

    public void ShakeShort()
    {
        Shake(0.2f, 4f);
    }

    public void ShakeNormal()
    {
        Shake(0.5f, 8f);
    }

    void Shake(float time, float amount)
    {
        _shakeTime = time;
        _shakeAmount = amount;
    }

    void LateUpdate()
    {
        if (_p1 == null || _p2 == null)
        {
            return;
        }

        Vector3 target = _focus != null ? _focus.position : (_p1.position + _p2.position) / 2f;

        if (_shakeTime > 0f)
        {
            _shakeTime -= Time.deltaTime;
            target.y += Mathf.Sin(Time.time * 60f) * _shakeAmount;
        }

        target.z = cameraTrans.position.z;
        cameraTrans.position = target;
    }
}
