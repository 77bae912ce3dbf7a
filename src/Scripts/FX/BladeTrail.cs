/*
 * Gives access to the LineRenderer that RequireComponent guarantees on this object.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class BladeTrail : Cacheable
{
  public LineRenderer Line { get { return GetComponent<LineRenderer>(); } }
}
