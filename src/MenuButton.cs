/*
 * Declares an EventTrigger subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;


public class MenuButton : EventTrigger
{}
