/*
 * Copies the state of one GameObject hierarchy onto another, run from a context-menu command.
 * ActivateCopier handles the root pair, then CopyChildTransforms walks the source children
 * recursively and pairs each one with the same-named target child. For each pair it copies
 * transform values when copyTransform is set, then adds any missing component types and copies
 * their public and serialized fields. For components that are not MonoBehaviours, it also copies
 * writable public properties.
 */
using System;
using System.Reflection;
using UnityEngine;

public class ObjectCopier : MonoBehaviour
{
    [SerializeField] GameObject source;
    [SerializeField] GameObject target;
    [SerializeField] bool copyTransform;

    [ContextMenu("Activate Copier")]
    public void ActivateCopier()
    {
        // Both references must be set. If either is missing, only a warning is logged and nothing
        // is copied.
        if (!source || !target)
        {
            Debug.LogWarning("Source or Target is not assigned.");
            return;
        }

        if(copyTransform) CopyTransformValues(source.transform, target.transform);
        CopyComponents(source, target);
        CopyChildTransforms(source.transform, target.transform);
    }

    void CopyChildTransforms(Transform sourceParent, Transform targetParent)
    {
        foreach (Transform sourceChild in sourceParent)
        {
            // A source child with no same-named direct child on the target is skipped, along with
            // its whole subtree.
            Transform targetChild = targetParent.Find(sourceChild.name);
            if (!targetChild)
            {
                continue; // Skip if no matching child
            }

            if (copyTransform)
                CopyTransformValues(sourceChild, targetChild);
            CopyComponents(sourceChild.gameObject, targetChild.gameObject);
            CopyChildTransforms(sourceChild, targetChild); // Recursive for nested children
        }
    }

    void CopyTransformValues(Transform from, Transform to)
    {
        // Only local values are copied, so the result depends on the target's own parent.
        to.SetLocalPositionAndRotation(from.localPosition, from.localRotation);
        to.localScale = from.localScale;
    }

    void CopyComponents(GameObject sourceGO, GameObject targetGO)
    {
        var components = sourceGO.GetComponents<Component>();
        foreach (var comp in components)
        {
            // Transform is handled by CopyTransformValues, and the target keeps its own mesh
            // renderer and filter.
            if (comp is Transform || comp is MeshRenderer || comp is MeshFilter)
                continue;

            Type type = comp.GetType();
            // GetComponent returns a single match, so two source components of one type both write
            // onto the same target component.
            var targetComp = targetGO.GetComponent(type);
            if (!targetComp)
                targetComp = targetGO.AddComponent(type);

            CopyComponentFields(comp, targetComp);
        }
    }

    void CopyComponentFields(Component source, Component target)
    {
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        foreach (FieldInfo field in source.GetType().GetFields(flags))
        {
            if (field.IsDefined(typeof(SerializeField), true) || field.IsPublic)
            {
                var value = field.GetValue(source);
                field.SetValue(target, value);
            }
        }

        // Built-in engine components keep their settings in native properties rather than fields.
        if (source is MonoBehaviour) return;
        foreach (PropertyInfo property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // Read-only, indexed, base-class and obsolete properties are skipped, along with the
            // named placement and material properties.
            if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0
                || property.DeclaringType == typeof(Component) || property.DeclaringType == typeof(UnityEngine.Object)
                || property.IsDefined(typeof(ObsoleteAttribute), true)
                || property.Name == "position" || property.Name == "rotation"
                || property.Name == "material" || property.Name == "materials")
                continue;
            // A property whose get or set throws is ignored, so the remaining properties are still
            // copied.
            try { property.SetValue(target, property.GetValue(source)); }
            catch (Exception) { }
        }
    }
}
