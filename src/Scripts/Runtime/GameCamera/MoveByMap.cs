/*
 * Steps a transform through a fixed list of poses, one pose per MoveNext, with Current always
 * null. A float cursor advances by Speed on each call and is floored to pick the index. Local or
 * world position and angles are set depending on isLocal, and Reset rewinds the cursor.
 */
using System.Collections;
using UnityEngine;

public class MoveByMap : IEnumerator
{
    public float Speed = 1f;

    private Transform _target;
    private Vector3[] _positions;
    private Vector3[] _eulerAngles;
    private bool _isLocal;
    private float _index;

    public MoveByMap(Transform target, Vector3[] positions, Vector3[] eulerAngles, bool isLocal)
    {
        _target = target;
        _positions = positions;
        _eulerAngles = eulerAngles;
        _isLocal = isLocal;
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        // The limit Length + Speed - 1 lets the last pose still play. With 3 poses and Speed 0.5
        // the cursor runs 0, 0.5, 1, 1.5, 2, giving indices 0, 0, 1, 1, 2, and it stops at 2.5.
        // The angles array must be at least as long as the positions array.
        if (_positions.Length == 0 || _index >= _positions.Length + Speed - 1)
        {
            return false;
        }
        int i = Mathf.Min((int)_index, _positions.Length - 1);
        if (_isLocal)
        {
            _target.localPosition = _positions[i];
            _target.localEulerAngles = _eulerAngles[i];
        }
        else
        {
            _target.position = _positions[i];
            _target.eulerAngles = _eulerAngles[i];
        }
        _index += Speed;
        return true;
    }

    public void Reset()
    {
        _index = 0;
    }
}
