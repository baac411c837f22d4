// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: RPC targets, the [PunRPC] mark, message info and the serialization stream.
using System;
using System.Collections.Generic;

/// <summary>Who an RPC goes to. Here only the local player exists, so the Others targets reach nobody.</summary>
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
    public PunRPC() { }
}

/// <summary>About an RPC as it arrives: the sender is the local player.</summary>
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    public PhotonMessageInfo(PhotonPlayer player) { sender = player; }
}

/// <summary>
/// What OnPhotonSerializeView writes (the owner) or reads (a remote copy). No remote copies exist here, so the
/// client never calls OnPhotonSerializeView; the stream is a plain queue.
/// </summary>
public class PhotonStream
{
    readonly bool m_Write;
    readonly Queue<object> m_Data = new Queue<object>();

    public PhotonStream(bool write, object[] incomingData)
    {
        m_Write = write;
        if (incomingData != null) foreach (object o in incomingData) m_Data.Enqueue(o);
    }

    public bool isWriting { get { return m_Write; } }

    public void SendNext(object obj)
    {
        if (!m_Write) throw new InvalidOperationException("SendNext on a stream that is reading.");
        m_Data.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        if (m_Write) throw new InvalidOperationException("ReceiveNext on a stream that is writing.");
        return m_Data.Count > 0 ? m_Data.Dequeue() : null;
    }

}
