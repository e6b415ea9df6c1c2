/*
 * A Stage subclass that adds nothing, so it behaves exactly as Stage does.
 */
using UnityEngine;

public class Stage01 : Stage {
}
