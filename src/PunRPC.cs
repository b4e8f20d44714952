/*
 * Declares an empty attribute type named PunRPC that carries no data or behavior.
 */
using UnityEngine;

public class PunRPC : System.Attribute
{
}
