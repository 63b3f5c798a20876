/*
 * Changes the character's face for each idle animation. VisualCharacter adds this component to its
 * Animator's object. Each handler finds the VisualCharacter on the immediate parent and sets one
 * face type: regular gives Default, jump gives Mad, stretch gives Scared, triple wave gives
 * Tongue, turn gives Unexpressive, twirl gives Excited, and wave gives Happy.
 */
using UnityEngine;

public class VisualCharacterFaces : MonoBehaviour
{
    private Characters.VisualCharacter _visualCharacter;

    public void IdleRegular()
    {
        this.GetVisualCharacter();

        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(Characters.FaceType.Default);
        }
    }

    public void IdleJump()
    {
        this.GetVisualCharacter();

        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(Characters.FaceType.Mad);
        }
    }

    public void IdleStretch()
    {
        this.GetVisualCharacter();

        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(Characters.FaceType.Scared);
        }
    }

    public void IdleTripleWave()
    {
        this.GetVisualCharacter();

        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(Characters.FaceType.Tongue);
        }
    }

    public void IdleTurn()
    {
        this.GetVisualCharacter();

        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(Characters.FaceType.Unexpressive);
        }
    }

    public void IdleTwirl()
    {
        this.GetVisualCharacter();

        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(Characters.FaceType.Excited);
        }
    }

    public void IdleWave()
    {
        this.GetVisualCharacter();

        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(Characters.FaceType.Happy);
        }
    }

    /// <summary>
    /// Only the immediate parent is searched, so the Animator must sit directly under the
    /// VisualCharacter. A failed lookup leaves the field null and is tried again on the next call.
    /// </summary>
    private void GetVisualCharacter()
    {
        if (_visualCharacter == null)
        {
            _visualCharacter = this.transform.parent.GetComponent<Characters.VisualCharacter>();
        }
    }
}
