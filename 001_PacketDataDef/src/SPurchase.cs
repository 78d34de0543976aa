/*
 * Parses a JSON purchase result into read-only values: an integer Response and the Sku, Payload,
 * OrderId and Token strings, each read from the key of the same name.
 */
using UnityEngine;
using SimpleJSON;

public struct SPurchase
{
    private int m_Response;
    private string m_Sku;
    private string m_Payload;
    private string m_OrderId;
    private string m_Token;

    /// <summary>
    /// Fields are set only here, so values never change after parsing; a default-constructed struct
    /// leaves them null or 0.
    /// </summary>
    public SPurchase(string json)
    {
        SimpleJSON.JSONNode jsonNodedata = JSON.Parse(json);

        m_Response = jsonNodedata["Response"].AsInt;
        m_Sku = jsonNodedata["Sku"].Value;
        m_Payload = jsonNodedata["Payload"].Value;
        m_OrderId = jsonNodedata["OrderId"].Value;
        m_Token = jsonNodedata["Token"].Value;
    }

    public int Response
    {
        get
        {
            return m_Response;
        }
    }

    public string Sku
    {
        get
        {
            return m_Sku;
        }
    }

    public string Payload
    {
        get
        {
            return m_Payload;
        }
    }

    public string OrderId
    {
        get
        {
            return m_OrderId;
        }
    }

    public string Token
    {
        get
        {
            return m_Token;
        }
    }
}
