/*
 * An effect type that adds nothing to its base Effect class.
 */
using UnityEngine;

public class WhiteStar : Effect {
}
