/*
 * Declares an empty plain class with no members and no Unity base class.
 */
using UnityEngine;

public class StartUp {

}
