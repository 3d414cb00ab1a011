/*
 * Runs coroutines for code that has no component of its own by creating one host GameObject on the
 * first call and starting every later routine on that component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineSpecialist : MonoBehaviour {
    private static CoroutineSpecialist instance;

    public static Coroutine StartNew( IEnumerator routine ) {
        // Unity's overloaded null check also matches a destroyed host, which is then recreated.
        if(instance == null) {
            var newGameObject = new GameObject( "CoroutineSpecialist" );
            var specialist = newGameObject.AddComponent< CoroutineSpecialist >();
            instance = specialist;
        }

        return instance.StartCoroutine(routine);
    }
}
