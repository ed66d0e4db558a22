// Several panels import this namespace; nothing in it is used.
namespace Common { }
