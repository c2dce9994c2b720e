/*
 * Slides a text window in to the local position _Offset when it appears, and marks the menu as
 * modal while the window is enabled. OnEnable runs Init once, which places the window at
 * _FadeoutOffset. Update then starts the Fadein coroutine a single time, and the coroutine sets
 * the state back to none when done.
 */
using UnityEngine;
using System.Collections;

public class MenuTextWindowGui : MonoBehaviour
{
    private enum States
    {
        none,
        beginfadein,
        fadein,
        beginfadeout,
        fadeout}

    ;

    private Vector3 _Offset = new Vector3(0, 0, 4);
    private Vector3 _FadeoutOffset = new Vector3(0, 0, 10);

    private TextMesh _TextMesh;
    private MeshFilter _MeshFilter;
    private States _State;
    private float _FadeTime;
    private bool _Initialized;

    private Collider Collider
    {
        get
        {
            return _MeshFilter.GetComponent<Collider>();
        }
    }


    public string Text
    {
        get
        {
            return _TextMesh.text;
        }
        set
        {
            _TextMesh.text = value;
        }
    }

    private void Init()
    {
        if (_Initialized)
        {
            return;
        }

        _Initialized = true;

        // Takes the first MeshFilter and the first TextMesh under this object, inactive ones
        // included.
        _MeshFilter = GetComponentsInChildren(typeof(MeshFilter), true)[0] as MeshFilter;
        _TextMesh = GetComponentsInChildren(typeof(TextMesh), true)[0] as TextMesh;
        Text = _TextMesh.text;

        // start
        this.transform.localPosition = _FadeoutOffset;

        _State = States.beginfadein;
    }

    /// <summary>
    /// Init runs only once, so re-enabling the window does not replay a finished slide-in; one cut
    /// short by a disable goes on from where it stopped. IsModal still toggles on each enable and
    /// disable.
    /// </summary>
    void OnEnable()
    {
        Init();
        MenuManager.SharedInstance.IsModal = true;
    }
    void OnDisable()
    {
        if (_State == States.fadein) _State = States.beginfadein;
        MenuManager.SharedInstance.IsModal = false;
    }

    void Update()
    {
        switch (_State)
        {
            case States.none:
                UpdateNone();
                break;
            case States.beginfadein:
                // The state moves to fadein in the same step, so the coroutine is not started
                // again on the next frame.
                StartCoroutine(Fadein(_Offset));
                _State = States.fadein;
                break;
        }
    }

    private void UpdateNone()
    {
        // do nothing
    }

    private IEnumerator Fadein(Vector3 target)
    {
        float time = 0;
        Vector3 to = _Offset;
        Vector3 from = transform.localPosition;
        // Elapsed seconds serve as the lerp fraction, so the slide from z 10 to z 4 takes about
        // one second at any frame rate.
        while (time < 1f)
        {
            time += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(from, to, time);
            yield return true;
        }
        _State = States.none;
    }
}
