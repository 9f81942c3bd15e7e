/*
 * Declares an empty view model class with no fields or behaviour.
 */
using UnityEngine;

public class TitleViewModel {
}
