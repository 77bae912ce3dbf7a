/*
 * A level resources type with no members of its own.
 */
using UnityEngine;

public class CanyonResources : LevelResources {
}
