/*
 * Declares an empty Unity component class with no fields or methods, so attaching it adds no
 * behaviour.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UTomate.Essentials.Menu;


#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable IDE0090 // Use 'new(...)'
#pragma warning disable IDE0066 // Convert switch statement to expression
#pragma warning disable IDE1006


public class AddOnPanel : MonoBehaviour
{

}
