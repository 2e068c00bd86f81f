/*
 * Enemy subclass with nothing added; all its behaviour comes from Enemy.
 */
using UnityEngine;

public class Skeleton : Enemy {

}
