/*
 * Lists two country codes, JP and US, valued 0 and 1.
 */
using UnityEngine;

namespace Cross {
    public enum CountryCode {
        JP,
		US,
    }
}
