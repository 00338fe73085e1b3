using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A class containing utility methods for Earth Session. Quickly locate instances of objects
/// in your scene, and makes debugging a little easier with some helper wrappers. 
/// </summary>
public class ESUtilities
{
    #region Nested Classes

    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            // Enum.GetValues throws ArgumentException when T is not an enum, and aliased values
            // repeat once per name.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
    #endregion

    #region Methods


    /// <summary>
    /// Grab the object in the active scene of the desired type. The conditional statement
    /// suppresses warnings from being shown when the object is not found.
    /// </summary>
    /// <typeparam name="T">The desired type of object to find in the scene.</typeparam>
    /// <param name="suppressWarning">Optional suppress warning bool, default is false.</param>
    /// <param name="activeOnly">With false, objects that are inactive in the scene are found too.</param>
    /// <returns>A (not so) random object of the desired type, if it exists in scene. Returns null
    /// if not found.</returns>
    public static T GetObjectOfType<T>(bool suppressWarning = false, bool activeOnly = true) where T : UnityEngine.Object
    {
        // Unity skips inactive objects here, and with several matches which one is returned is not
        // specified.
        T obj = (activeOnly ? UnityEngine.Object.FindObjectOfType(typeof(T)) : UnityEngine.Object.FindObjectsOfType(typeof(T), true).FirstOrDefault()) as T;

        // Unity's overloaded equality also treats destroyed objects as null.
        if (obj == null && suppressWarning == false)
        {
            Debug.LogWarning(typeof(T).ToString() + " not found!");
        }

        return obj;
    }
  

    /// <summary>
    /// Grabs an array of objects of a specific type from the scene. 
    /// 
    /// Will return an empty array if none are found, and you are encouraged to check the length of the
    /// return array for safety.
    /// 
    /// The method checks the returned array for null entries and warns for each invalid one,
    /// and warns when none are found. 
    /// </summary>
    /// <typeparam name="T">A UnityEngine.Object to grab instances of from the scene.</typeparam>
    /// <param name="suppressWarning">Used to suppress warnings.</param>
    /// <returns>An array of UnityEngine.Object's of the desired type.</returns>
    public static T[] GetObjectsOfType<T>(bool suppressWarning = false) where T : UnityEngine.Object
    {
        T[] objs = UnityEngine.Object.FindObjectsOfType(typeof(T)) as T[];

        if (suppressWarning == false)
        {
            foreach (T o in objs)
            {
                // Unity equality flags destroyed objects here as well as true nulls.
                if (o == null)
                {
                    Debug.LogWarning(typeof(T).ToString() + " invalid!");
                }
            }

            if (objs.Length == 0)
            {
                Debug.LogWarning(typeof(T).ToString() + " not found!");
            }
        }

        return objs;
    }

    /// <summary>
    /// Without DEBUG defined, calls and their argument expressions are removed at compile time, so
    /// the condition must carry no needed side effects.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Assert(bool condition) {
        if (condition == false) {
            // Thrown without a message, so the stack trace is the only clue.
            throw new System.Exception();
        }
    }

    #endregion
}
