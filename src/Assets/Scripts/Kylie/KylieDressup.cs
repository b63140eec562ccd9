/*
 * Switches a character's outfit sprites on and off. Each garment slot pairs outfit SpriteRenderers
 * with the Renderer on the parent of clothTop, clothBottom, shoeL or shoeR. Every Show method
 * enables the outfit pieces and disables that parent renderer, and the matching Hide method does
 * the reverse. Headwear, handwear and necklace have no parent counterpart and are toggled on their
 * own.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class KylieDressup : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Inspector. clothTop, clothBottom, shoeL and shoeR must each sit under a
    /// parent that has a Renderer, because the methods read that renderer from the parent on every
    /// call.
    /// </summary>
    public SpriteRenderer clothBody;
    public SpriteRenderer clothBlow;
    public SpriteRenderer clothArmL;
    public SpriteRenderer clothArmR;
    public SpriteRenderer clothTop;
    public SpriteRenderer clothBottom;
    public SpriteRenderer clothForeLegL;
    public SpriteRenderer clothForeLegR;
    public SpriteRenderer clothLegL;
    public SpriteRenderer clothLegR;

    public SpriteRenderer shoeL;
    public SpriteRenderer shoeR;

    public SpriteRenderer headwear;
    public SpriteRenderer handwear;
    public SpriteRenderer necklace;

    public Transform pimples;

    /// <summary>
    /// Resets to the plain look. All fifteen outfit and accessory renderers (ten cloth, two shoes,
    /// three accessories) go off, and the four parent renderers go on.
    /// </summary>
    public void ShowDefaultDress()
    {
        clothBody.enabled = false;
        clothBlow.enabled = false;
        clothArmL.enabled = false;
        clothArmR.enabled = false;
        clothTop.enabled = false;
        clothBottom.enabled = false;
        clothForeLegL.enabled = false;
        clothForeLegR.enabled = false;
        clothLegL.enabled = false;
        clothLegR.enabled = false;
        shoeL.enabled = false;
        shoeR.enabled = false;

        headwear.enabled = false;
        handwear.enabled = false;
        necklace.enabled = false;

        // The parent renderers are switched back on so their sprites show in place of the outfit
        // pieces hidden above.
        clothTop.transform.parent.GetComponent<Renderer>().enabled = true;
        clothBottom.transform.parent.GetComponent<Renderer>().enabled = true;
        shoeL.transform.parent.GetComponent<Renderer>().enabled = true;
        shoeR.transform.parent.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// A skirt covers both slots. It enables the body, blow, arm and leg pieces and hides the
    /// parents of both clothTop and clothBottom. It leaves clothTop and clothBottom themselves as
    /// they were.
    /// </summary>
    public void ShowSkirt()
    {
        clothBody.enabled = true;
        clothBlow.enabled = true;
        clothArmL.enabled = true;
        clothArmR.enabled = true;
        clothForeLegL.enabled = true;
        clothForeLegR.enabled = true;
        clothLegL.enabled = true;
        clothLegR.enabled = true;

        clothTop.transform.parent.GetComponent<Renderer>().enabled = false;
        clothBottom.transform.parent.GetComponent<Renderer>().enabled = false;
    }

    public void HideSkirt()
    {
        clothBody.enabled = false;
        clothBlow.enabled = false;
        clothArmL.enabled = false;
        clothArmR.enabled = false;
        clothForeLegL.enabled = false;
        clothForeLegR.enabled = false;
        clothLegL.enabled = false;
        clothLegR.enabled = false;

        clothTop.transform.parent.GetComponent<Renderer>().enabled = true;
        clothBottom.transform.parent.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// This method shares clothBlow and the four leg pieces with ShowSkirt. Calling HideBottom
    /// while a skirt shows turns those pieces off, but the skirt's body and arm pieces stay on.
    /// </summary>
    public void ShowBottom()
    {
        clothBlow.enabled = true;
        clothForeLegL.enabled = true;
        clothForeLegR.enabled = true;
        clothLegL.enabled = true;
        clothLegR.enabled = true;
        clothBottom.enabled = true;

        clothBottom.transform.parent.GetComponent<Renderer>().enabled = false;
    }

    public void HideBottom()
    {
        clothBlow.enabled = false;
        clothForeLegL.enabled = false;
        clothForeLegR.enabled = false;
        clothLegL.enabled = false;
        clothLegR.enabled = false;
        clothBottom.enabled = false;

        clothBottom.transform.parent.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// This method shares the two arm pieces with ShowSkirt. Only the top's parent renderer is
    /// switched off here; the bottom's parent stays as it was.
    /// </summary>
    public void ShowTop()
    {
        clothArmL.enabled = true;
        clothArmR.enabled = true;
        clothTop.enabled = true;

        clothTop.transform.parent.GetComponent<Renderer>().enabled = false;
    }

    public void HideTop()
    {
        clothArmL.enabled = false;
        clothArmR.enabled = false;
        clothTop.enabled = false;

        clothTop.transform.parent.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Both shoes switch together; these methods cannot show one side only.
    /// </summary>
    public void ShowShoe()
    {
        shoeL.enabled = true;
        shoeR.enabled = true;

        shoeL.transform.parent.GetComponent<Renderer>().enabled = false;
        shoeR.transform.parent.GetComponent<Renderer>().enabled = false;
    }

    public void HideShoe()
    {
        shoeL.enabled = false;
        shoeR.enabled = false;

        shoeL.transform.parent.GetComponent<Renderer>().enabled = true;
        shoeR.transform.parent.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Accessories toggle only their own renderer, with no parent sprite to swap back in.
    /// </summary>
    public void ShowHeadwear()
    {
        headwear.enabled = true;
    }

    public void HideHeadwear()
    {
        headwear.enabled = false;
    }

    public void ShowHandwear()
    {
        handwear.enabled = true;
    }

    public void HideHandwear()
    {
        handwear.enabled = false;
    }

    public void ShowNecklace()
    {
        necklace.enabled = true;
    }

    public void HideNecklace()
    {
        necklace.enabled = false;
    }
}
