// Stand-in for iTween (iTween animation plug-in): MoveTo and ShakePosition, each run by an iTween component on the moved object.
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only linear and easeOutExpo exist here, so ToEaseType throws for any other name. iTween's
    /// own EaseType has many more curves, such as easeInQuad, spring and punch.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeOutExpo
    }

    private enum Kind
    {
        Move,
        Shake
    }

    private Kind _kind;
    private bool _running;
    private bool _isLocal;
    private bool _ignoreTimeScale;
    private EaseType _easeType;
    private float _time;
    private float _elapsed;
    private Vector3 _from;
    private Vector3 _to;
    private Vector3 _amount;
    private Vector3 _offset;
    private string _onComplete;

    // iTween warms its component up here so that the first tween doesn't hitch; this stand-in has nothing to prepare.
    public static void Init(GameObject target)
    {
    }

    // Key/value pairs: "key1", value1, "key2", value2 ... (keys are not case-sensitive).
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween: Hash requires an even number of arguments!");
        }
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Keys: position or x/y/z, time (default 1), islocal, easetype, ignoretimescale, oncomplete (a message sent to the target).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        // Keys other than those listed above are ignored here. iTween's MoveTo also reads others,
        // such as delay, speed, looptype and path.
        args = LowerKeys(args);
        foreach (var other in target.GetComponents<iTween>())
        {
            if (other._kind == Kind.Move)
            {
                other.Dispose();
            }
        }
        var tween = target.AddComponent<iTween>();
        tween._kind = Kind.Move;
        tween._isLocal = args.Contains("islocal") && (bool)args["islocal"];
        tween._ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        tween._time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween._easeType = args.Contains("easetype") ? ToEaseType(args["easetype"]) : EaseType.easeOutExpo;
        tween._onComplete = args.Contains("oncomplete") ? (string)args["oncomplete"] : null;
        tween._from = tween._isLocal ? target.transform.localPosition : target.transform.position;
        var to = args.Contains("position") ? (Vector3)args["position"] : tween._from;
        if (args.Contains("x"))
        {
            to.x = Convert.ToSingle(args["x"]);
        }
        if (args.Contains("y"))
        {
            to.y = Convert.ToSingle(args["y"]);
        }
        if (args.Contains("z"))
        {
            to.z = Convert.ToSingle(args["z"]);
        }
        tween._to = to;
        tween._running = true;
    }

    // Random offsets of up to amount on each axis, shrinking to nothing over time; then the object is back where it was.
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        var tween = target.AddComponent<iTween>();
        tween._kind = Kind.Shake;
        tween._amount = amount;
        tween._time = time;
        tween._running = true;
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        var tweens = includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>();
        foreach (var tween in tweens)
        {
            tween.Dispose();
        }
    }

    private static Hashtable LowerKeys(Hashtable args)
    {
        var lower = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            lower[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return lower;
    }

    private static EaseType ToEaseType(object value)
    {
        if (value is EaseType)
        {
            return (EaseType)value;
        }
        return (EaseType)Enum.Parse(typeof(EaseType), value.ToString(), true);
    }

    private static float Ease(EaseType easeType, float t)
    {
        if (easeType == EaseType.easeOutExpo)
        {
            return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
        }
        return t;
    }

    private void Dispose()
    {
        _running = false;
        Destroy(this);
    }

    private void Update()
    {
        if (!_running)
        {
            return;
        }
        _elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        var t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
        if (_kind == Kind.Move)
        {
            var position = Vector3.Lerp(_from, _to, Ease(_easeType, t));
            if (_isLocal)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
        }
        else
        {
            var offset = Vector3.zero;
            if (t < 1f)
            {
                offset = Vector3.Scale(_amount, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) * (1f - t);
            }
            transform.position += offset - _offset;
            _offset = offset;
        }
        if (t >= 1f)
        {
            Dispose();
            if (!string.IsNullOrEmpty(_onComplete))
            {
                gameObject.SendMessage(_onComplete, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
