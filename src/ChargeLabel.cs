using UnityEngine;

/// <summary>
/// Only the type of GameController.chargeLabel, an inspector field that nothing reads; the charge
/// itself is shown by GameController's circleCharge ring.
/// </summary>
public class ChargeLabel : MonoBehaviour {
}
