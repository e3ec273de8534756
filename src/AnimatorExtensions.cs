/*
 * Extension methods on Animator that check for or bulk-set controller parameters by walking an
 * AnimatorControllerParameter array the caller passes in. Each method does a linear scan and picks
 * entries by their parameter type. The setters address each parameter through its nameHash, not
 * its string name. The two lookup methods read only the array and never the animator, so their
 * answer is only as current as that array. A null array throws when its Length is read, and an
 * empty one gives false or does nothing.
 */
using UnityEngine;

public static class AnimatorExtensions
{
    /// <summary>
    /// Returns true on the first entry whose type and name both match. A parameter with the right
    /// name but a different type, such as a Float named like a wanted Bool, does not count.
    /// </summary>
    public static bool HasParameterOfType(this Animator self, AnimatorControllerParameter[] parameters, string name, AnimatorControllerParameterType type)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            if (parameters[i].type == type && parameters[i].name == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same scan as the name overload, compared by nameHash, so the caller must pass a hash from
    /// Animator.StringToHash of the same name for a match.
    /// </summary>
    public static bool HasParameterOfType(this Animator self, AnimatorControllerParameter[] parameters, int hash, AnimatorControllerParameterType type)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            if (parameters[i].type == type && parameters[i].nameHash == hash)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Puts every parameter back to a neutral value by type: bools to false, floats to 0, ints to
    /// 0, and pending triggers are cleared rather than fired.
    /// </summary>
    public static void ResetAllParameters(this Animator self, AnimatorControllerParameter[] parameters)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            switch (parameters[i].type)
            {
                case AnimatorControllerParameterType.Bool:
                    {
                        self.SetBool(parameters[i].nameHash, false);
                    }
                    break;

                case AnimatorControllerParameterType.Float:
                    {
                        self.SetFloat(parameters[i].nameHash, 0f);
                    }
                    break;

                case AnimatorControllerParameterType.Int:
                    {
                        self.SetInteger(parameters[i].nameHash, 0);
                    }
                    break;

                case AnimatorControllerParameterType.Trigger:
                    {
                        self.ResetTrigger(parameters[i].nameHash);
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Only Bool entries are written; parameters of other types keep their values.
    /// </summary>
    public static void SetAllBools(this Animator self, AnimatorControllerParameter[] parameters, bool value)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            if (parameters[i].type == AnimatorControllerParameterType.Bool)
            {
                self.SetBool(parameters[i].nameHash, value);
            }
        }
    }

    public static void SetAllFloats(this Animator self, AnimatorControllerParameter[] parameters, float value)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            if (parameters[i].type == AnimatorControllerParameterType.Float)
            {
                self.SetFloat(parameters[i].nameHash, value);
            }
        }
    }

    public static void SetAllInts(this Animator self, AnimatorControllerParameter[] parameters, int value)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            if (parameters[i].type == AnimatorControllerParameterType.Int)
            {
                self.SetInteger(parameters[i].nameHash, value);
            }
        }
    }

    /// <summary>
    /// Clears any trigger that is set but not yet consumed by a transition; SetAllTriggers below
    /// fires all of them instead.
    /// </summary>
    public static void ResetAllTriggers(this Animator self, AnimatorControllerParameter[] parameters)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            if (parameters[i].type == AnimatorControllerParameterType.Trigger)
            {
                self.ResetTrigger(parameters[i].nameHash);
            }
        }
    }

    public static void SetAllTriggers(this Animator self, AnimatorControllerParameter[] parameters)
    {
        int count = parameters.Length;
        for (int i = 0; i < count; ++i)
        {
            if (parameters[i].type == AnimatorControllerParameterType.Trigger)
            {
                self.SetTrigger(parameters[i].nameHash);
            }
        }
    }
}
