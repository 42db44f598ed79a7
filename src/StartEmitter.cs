/*
 * Turns the ParticleEmitter on this object on after start_emit_time seconds and off after
 * finish_emit_time seconds, both timed from Start. It can also destroy the parent after
 * destroy_parent_time. When is_rain and destroy_parent are both set, Level.rain_started stays true
 * until the parent is destroyed.
 */
using System.Collections;
using UnityEngine;

public class StartEmitter : MonoBehaviour
{
    [SerializeField]
    private bool destroy_parent;

    [SerializeField]
    private float destroy_parent_time = 1f;

    [SerializeField]
    private float finish_emit_time = 1f;

    [SerializeField]
    private bool is_rain;

    [SerializeField]
    private float start_emit_time = 1f;

    private void Start()
    {
        if (is_rain && destroy_parent)
        {
            Level.rain_started = true;
        }
        base.StartCoroutine(this.WaitAndStartEmitter(this.start_emit_time, true));
        base.StartCoroutine(this.WaitAndStartEmitter(this.finish_emit_time, false));
        if (destroy_parent)
        {
            base.StartCoroutine(this.WaitAndDestroyParent(this.destroy_parent_time));
        }
    }

    /// <summary>
    /// The two timers run independently, so if finish_emit_time is shorter than start_emit_time,
    /// the emitter ends up emitting.
    /// </summary>
    private IEnumerator WaitAndStartEmitter(float _time, bool _emit)
    {
        yield return new WaitForSeconds(_time);
        ParticleEmitter emitter = base.GetComponent<ParticleEmitter>();
        emitter.emit = _emit;
    }

    private IEnumerator WaitAndDestroyParent(float _time)
    {
        yield return new WaitForSeconds(_time);
        // With no parent nothing is destroyed, and rain_started keeps the value set in Start.
        if (base.transform.parent != null)
        {
            if (this.is_rain)
            {
                Level.rain_started = false;
            }
            Object.Destroy(base.transform.parent.gameObject);
        }
    }
}
